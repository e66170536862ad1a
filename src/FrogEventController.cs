/// <summary>
/// Holds the frog's status: FrogSecond while its face's mouth is open, FrogFirst again once it
/// closes.
/// </summary>
public class FrogEventController : FaceMouthEventController
{
    public FrogStatus FrogStatus = FrogStatus.FrogFirst;

    protected override void SetMouthOpen(bool isOpen)
    {
        FrogStatus = isOpen ? FrogStatus.FrogSecond : FrogStatus.FrogFirst;
    }
}

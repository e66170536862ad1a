/// <summary>
/// Holds the beauty's status: BeautySecond while its face's mouth is open, BeautyFirst again once
/// it closes.
/// </summary>
public class BeautyEventController : FaceMouthEventController
{
    public BeautyStatus BeautyStatus = BeautyStatus.BeautyFirst;

    protected override void SetMouthOpen(bool isOpen)
    {
        BeautyStatus = isOpen ? BeautyStatus.BeautySecond : BeautyStatus.BeautyFirst;
    }
}

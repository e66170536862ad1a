/// <summary>
/// Rotation modes the face tracker reports on Android: 0 no rotation, 1 rear 90, 2 front 90,
/// 3 front 180.
/// </summary>
public enum FacingMode
{
    RearInvert = 0,
    Rear = 1,
    Front = 2,
    FrontInvert = 3,
}

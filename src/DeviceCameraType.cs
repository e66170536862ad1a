/// <summary>
/// Chooses between the device's front camera and its back camera.
/// </summary>
public enum DeviceCameraType
{
    Front,
    Back,
}

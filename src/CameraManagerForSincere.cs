/// <summary>
/// The Sincere scene's camera switcher, with an Instance of its own (CameraTriggerForSincere).
/// </summary>
public class CameraManagerForSincere : CameraManager
{
    public static new CameraManagerForSincere Instance;

    protected override void Awake()
    {
        Instance = this;
    }
}

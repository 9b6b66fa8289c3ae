/// <summary>
/// Where every OverridableMonoBehaviour registers from its Awake. Nothing overrides its fixed or late
/// hooks (UpdateMe runs through ManagerUpdate once a behaviour Registers), so nothing is kept.
/// </summary>
public static class UpdateManager
{
    public static void AddItem(OverridableMonoBehaviour behaviour)
    {
    }
}

/// <summary>
/// Where every OverridableMonoBehaviour registers from its Awake. No job needs its UpdateMe,
/// FixedUpdateMe or LateUpdateMe run (the one override, CollisionWithItem's, only queries; what
/// updates runs UpdateMe1 through ManagerUpdate once it Registers), so nothing is kept.
/// </summary>
public static class UpdateManager
{
    public static void AddItem(OverridableMonoBehaviour behaviour)
    {
    }
}

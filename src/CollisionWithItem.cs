/*
 * Registers with its OverridableMonoBehaviour base while enabled and unregisters when disabled.
 * UpdateMe checks a sizeBox area on layerItem.
 */
using UnityEngine;

public class CollisionWithItem : OverridableMonoBehaviour
{
    public Vector2 sizeBox;

    public LayerMask layerItem;

    private void OnDisable()
    {
        UnRegister();
    }

    private void OnEnable()
    {
        Register();
    }

    public override void UpdateMe()
    {
        Collider2D collider2D = Physics2D.OverlapBox(base.transform.position, sizeBox, 0f, layerItem);
    }
}

/*
 * Holds three mode buttons for the inspector; Start attaches no listeners to them.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeMode : MonoBehaviour
{
    public Button btnModeLevel;
    public Button btnModeBossM;
    public Button btnModeBossO;
    void Start()
    {
        
    }
}

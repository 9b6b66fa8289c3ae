/*
 * Declares an empty MonoBehaviour component that has no fields and no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AndroidBackPress : MonoBehaviour
{

}

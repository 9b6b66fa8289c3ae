/*
 * A component holding only a reference to a checkpoint effect object, with no behaviour of its
 * own.
 */
using UnityEngine;

public class ObjectControl : MonoBehaviour
{
    public GameObject effectCheckpoint;
}

/*
 * MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;


public class EffectFade : MonoBehaviour
{

    void Start()
    {

    }
	
    void Update()
    {

    }
}

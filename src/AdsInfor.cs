/*
 * Declares an empty serializable class with no fields or methods.
 */
using System;
using UnityEngine;

[Serializable]
public class AdsInfor
{

}

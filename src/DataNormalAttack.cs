/*
 * Serializable attack settings: three effect flags and attPerMin, the only field the constructor
 * sets.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DataNormalAttack
{
        public bool isFall;
        public bool isPush;
        public bool isAddBlood;
        public float attPerMin;

        public DataNormalAttack(float attPerMin)
        {
        	this.attPerMin = attPerMin;
        }
}

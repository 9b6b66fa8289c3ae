/*
 * Asset listing all heroes, with lookups by hero type. Both lookups scan in list order and return
 * the first match. FindHero returns the HeroInfo or null, and GetIndexHero returns its position or
 * -1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "HeroesData", menuName = "DataGame/Heroes Data", order = 1)]
public class HeroesData : ScriptableObject
{
    public List<HeroInfo> listHeroes;

    public HeroesData()
    {
        if (listHeroes == null)
        {
            listHeroes = new List<HeroInfo>();
        }
    }

    public HeroInfo FindHero(HeroType heroType)
    {
        for(int i = 0; i < listHeroes.Count; i++)
        {
            if (listHeroes[i].heroType == heroType)
            {
                return listHeroes[i];
            }
        }
        return null;
    }

    public int GetIndexHero(HeroType heroType)
    {
        int length = listHeroes.Count;

        for (int i = 0; i < length; i++)
        {
            if (listHeroes[i].heroType == heroType)
            {
                return i;
            }
        }
        return -1;
    }
}

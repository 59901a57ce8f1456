/*
 * Scene component that keeps a static Instance, indexes the HeroData assets in HeroDatas by
 * HeroClass during Awake, and hands them out, paired with BaseData, inside new
 * HeroPropertyController objects. Lookups assume Awake has already run.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroDataFactory : MonoBehaviour
{
	public static HeroDataFactory Instance;
	public HeroData[] HeroDatas;
	public BaseHeroData BaseData;
		
	private Dictionary<com.branevia.ballistic.model.item.game.hero.HeroClass, HeroData> heroDataDictionary;

	void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
		
		heroDataDictionary = FillDataDictionary();
	}

	public Dictionary<com.branevia.ballistic.model.item.game.hero.HeroClass, HeroData> FillDataDictionary()
	{
		Dictionary<com.branevia.ballistic.model.item.game.hero.HeroClass, HeroData> heroDataDictionary = new Dictionary<com.branevia.ballistic.model.item.game.hero.HeroClass, HeroData>();
		
		foreach(HeroData heroData in HeroDatas)
		{
			// The asset's name must parse as a HeroClass member (case-sensitive) or Enum.Parse
			// throws; two assets naming one class make Add throw.
			com.branevia.ballistic.model.item.game.hero.HeroClass heroClass = (com.branevia.ballistic.model.item.game.hero.HeroClass)System.Enum.Parse(typeof(com.branevia.ballistic.model.item.game.hero.HeroClass), heroData.name);
			heroDataDictionary.Add(heroClass, heroData);
		}
		
		return heroDataDictionary;
	}
	
	public HeroPropertyController BuildPropertyController(FPSCharacter p_char, com.branevia.ballistic.model.item.game.hero.HeroClass p_hero, int currentLevel, int maxLevel)
	{
		// Throws for an unregistered class; GetHeroData returns null instead.
		return new HeroPropertyController(p_char, BaseData, heroDataDictionary[p_hero], currentLevel, maxLevel);
	}

	public HeroData GetHeroData(com.branevia.ballistic.model.item.game.hero.HeroClass p_class)
	{
		if(heroDataDictionary.ContainsKey(p_class))
		{
			return heroDataDictionary[p_class];
		}

		return null;
	}
}

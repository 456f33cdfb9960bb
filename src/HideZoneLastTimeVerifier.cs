/*
 * Tracks which hide zones a bot has recently left, so it does not go straight back into one.
 * Update records an exit whenever the current cover changes. CanToUseThisZone rejects the zone the
 * bot is in now and any zone left less than five seconds ago. For example, a zone left at t=10 is
 * rejected at t=14, then pruned and accepted after t=15.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideZoneLastTimeVerifier
{
	class HideZoneElement
	{
		/// <summary>
		/// Time.time when this zone was left; entries stay in the list only until CanToUseThisZone
		/// prunes them.
		/// </summary>
		public float lastTimeExit;
		public GameObject zoneObj;
		public HideZoneElement(GameObject _gameObject)
		{
			this.lastTimeExit = Time.time;
			this.zoneObj = _gameObject;
		}
	}

	const float EXIT_FROM_ZONE_DELAY = 5f;
	GameObject cachedHideZone;
	List<HideZoneElement> zones;
	
	public HideZoneLastTimeVerifier()
	{
		zones = new List<HideZoneElement>();
	}

	public bool CanToUseThisZone(GameObject _zone)
	{
		if (_zone == cachedHideZone) return false;
		//remove where he was so long time ago
		for (int i = 0; i < zones.Count; i++) 
		{
			// Strict comparison: a zone left at t=10 is still kept at exactly t=15.
			if (zones[i].lastTimeExit + EXIT_FROM_ZONE_DELAY < Time.time)
			{
				zones.RemoveAt(i);
				i--;
			}
					        
		}

		foreach(HideZoneElement zone in zones) 
		{
			if (zone.zoneObj == _zone)
			{
				//aready was in this zone
				return false;
			}
		}

		return true;
	}

	public void ExitFromZone(GameObject _hidingPlace)
	{
		zones.Add(new HideZoneElement(_hidingPlace));
	}

	public void Update(GameObject _cover)
	{
		if (_cover == null && cachedHideZone != null)
		{
			ExitFromZone(cachedHideZone);
			cachedHideZone = null;
		}
		else if (cachedHideZone != _cover)
		{
			ExitFromZone(cachedHideZone);
			cachedHideZone = _cover;
		}
	}
}

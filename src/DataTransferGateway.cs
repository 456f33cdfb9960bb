using System.Collections.Generic;
using System.Linq;

public class DataTransferGateway
{
	public enum TransferDirection
	{
		MenuToGame,		//  из меню в игру
		GameToMenu		// из игры в меню
	}

	/// <summary>
	/// Конвертирование назвыания оружия из GameData в меню и наоборот.
	/// </summary>
	/// <param name="_inputName">Название оружия</param>
	/// <param name="_dir">Направление передачи</param>
	/// <returns>Название оружия в нужном формате или null</returns>
	public static string WeaponNameTransfer( string _inputName, TransferDirection _dir ) // для  перевода из gameData формата для оружия в формат меню, и наоборот
	{
		// Lower-cased, so the lookup ignores case. The result is the dictionary's form.
		var _name = _inputName.ToLower();

		// Only throwweapon/grenade differ between the two formats. The others map to themselves.
		Dictionary<string, string> dict = new Dictionary<string, string>();

		dict.Add( "gun", "gun" );
		dict.Add( "silencer", "silencer" );
		dict.Add( "tes9", "tes9" );
		dict.Add( "uzi", "uzi" );

		dict.Add( "m16", "m16" );
		dict.Add( "ak47", "ak47" );
		dict.Add( "rifle", "rifle" );

		dict.Add( "shotgun", "shotgun" );

		dict.Add( "throwweapon", "grenade" );

		dict.Add( "rocketlauncher", "rocketlauncher" );

		if( _dir == TransferDirection.GameToMenu ) // из игры в меню
		{
			if (!dict.ContainsKey(_name))
				{ Debug.LogError("No such weapon name " + _name); return null; }

			return dict[_name];
		} else                     // из меню в игру
		  {
			// MenuToGame is a reverse lookup by value, taking the first key that matches.
			if (!dict.ContainsValue(_name))
				{ Debug.LogError("No such weapon name " + _name); return null; }

			string retVal = ( dict.Where( ( curecord, i ) => curecord.Value == _name ).Select( ( curecord, i ) => curecord.Key ).ToArray() )[0];

			if (retVal == null)
				{ Debug.LogError("No such weapon name " + _name); return null; }

			return retVal;
		}





	}

	//GameData -> level[num]
	public static string GetGameDataLevelNameByLoadedSceneName( string scenename ) //дата тран в кач-ве статик метода сопоставление названия сцены из дефолтов и в игре использующей GameData
	{
		var _allScenes = Defaults.scenesNamesFromIndex;

		foreach( var curecord in _allScenes ) {
			if( curecord.Value == scenename ) {
				// The level index is the scene key minus one. Example: key 3 gives "level2". An
				// unmatched scene returns an empty string.
				string levelName = @"level" + ( curecord.Key - 1 ).ToString();
				return levelName;
			}
		}

		return string.Empty;
	}
}

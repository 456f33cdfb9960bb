using UnityEngine;

/// <summary>
/// The prefabs and sounds of the level helpers and debug tools: the bots that the bot debug panel
/// adds (counted while they live by DebugBotBornComp; the ally is the joking Gag bot) and the
/// ambient music.
/// </summary>
public static class LevelHelpersPrefabs
{
    public static void Register()
    {
        PlayerLoop.RegisterResource("audio/music/ambient", AudioClip.Create("ambient"));
        GameObject enemy = LevelPrefabs.Npc(PlayerLoop.CreateAsset("debug_enemy"), Fraction.Foe);
        enemy.AddComponent<DebugBotBornComp>();
        PlayerLoop.RegisterResource("prefabs/debug/enemy", enemy);
        GameObject ally = LevelPrefabs.Npc(PlayerLoop.CreateAsset("debug_ally"), Fraction.Friendly);
        ally.AddComponent<DebugBotBornComp>();
        Gag gag = ally.AddComponent<Gag>();
        gag.source = ally.GetComponent<AudioSource>();
        gag.audioClip = AudioClip.Create("joke");
        PlayerLoop.RegisterResource("prefabs/debug/ally", ally);
    }
}

/*
 * Stores spawn points by spawn type and tileset key, filled by AddSpawnZome, and hands out
 * positions. Players and the end portal use player points, while enemies, sentries and bosses use
 * their own zones. Enemy, sentry and boss picks cycle through zone keys round-robin, take a random
 * point in the chosen zone, and move on to the next zone when the point is too close to the main
 * snake's head. Each of those three keeps its own key list, cursor and skip counter. Key lists are
 * captured on first use, so zones added later under new keys are not cycled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnZonesHolder
{
    /// <summary>
    /// The constructor adds all four spawn types, so a lookup by type finds an entry.
    /// </summary>
    private Dictionary<SpawnPointType, Dictionary<string, List<Vector2>>> spawnZones = new Dictionary<SpawnPointType, Dictionary<string, List<Vector2>>>();

    private List<string> enemiesList = null;
    private List<string> sentryList = null;
    private List<string> bossesList = null;

    private int enemyZoneKeyId = 0;
    private int sentryZoneKeyId = 0;
    private int bossZoneKeyId = 0;
    private int enemySkipCount = 0;
    private int sentrySkipCount = 0;
    private int bossSkipCount = 0;

    private IGameModeSetting gameModeSettings;
    private SimpleGameMode gameMode;
    /// <summary>
    /// Compared against squared distances, so it holds the skip distance squared.
    /// </summary>
    private float distanceToSkipSQR;
    private Transform itemsLayer;

    public SpawnZonesHolder(IGameModeSetting _gameModeSettings, SimpleGameMode _gameMode, float _distanceToSkipSQR, Transform _itemsLayer)
    {
        gameModeSettings = _gameModeSettings;
        gameMode = _gameMode;
        distanceToSkipSQR = _distanceToSkipSQR;
        itemsLayer = _itemsLayer;

        spawnZones.Add(SpawnPointType.Boss, new Dictionary<string, List<Vector2>>());
        spawnZones.Add(SpawnPointType.Enemy, new Dictionary<string, List<Vector2>>());
        spawnZones.Add(SpawnPointType.Player, new Dictionary<string, List<Vector2>>());
        spawnZones.Add(SpawnPointType.SentrySnake, new Dictionary<string, List<Vector2>>());
    }

    /// <summary>
    /// Picks a random zone key, then a random point in that zone, so at least one player zone must
    /// be registered beforehand.
    /// </summary>
    public Vector2 GetPlayerSpawnPosition()
    {
        List<string> keys = new List<string>(spawnZones[SpawnPointType.Player].Keys);
        string selectedKey = keys[UnityEngine.Random.Range(0, keys.Count)];
        List<Vector2> spawnPoints = spawnZones[SpawnPointType.Player][selectedKey];

        return spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];
    }

    /// <summary>
    /// Returns the player spawn point farthest from the head. Ties keep the earlier point, and with
    /// no player points the head position itself is returned.
    /// </summary>
    public Vector2 GetEndPortalSpawnPosition(Vector2 headPosition)
    {
        List<Vector2> allPlayerSpawnPoints = new List<Vector2>();

        foreach (var pair in spawnZones[SpawnPointType.Player])
        {
            allPlayerSpawnPoints.AddRange(pair.Value);
        }

        if (allPlayerSpawnPoints.Count > 0)
        {
            Vector2 selectedPoint = allPlayerSpawnPoints[0];
            float maxDistance = Vector2.Distance(headPosition, selectedPoint);

            for (int i = 1; i < allPlayerSpawnPoints.Count; i++)
            {
                float currentDistance = Vector2.Distance(headPosition, allPlayerSpawnPoints[i]);

                if (currentDistance > maxDistance)
                {
                    maxDistance = currentDistance;
                    selectedPoint = allPlayerSpawnPoints[i];
                }
            }

            return selectedPoint;
        }

        return headPosition;
    }

    public Vector2 GetEnemySentryPosition()
    {
        // When no sentry zones exist, the sentry entry is pointed at the enemy dictionary itself,
        // so from then on both types share it and sentry zones added later land among the enemy
        // zones.
        if (sentryList == null)
        {
            sentryList = new List<string>(spawnZones[SpawnPointType.SentrySnake].Keys);
            if (sentryList.Count == 0)
            {
                spawnZones[SpawnPointType.SentrySnake] = spawnZones[SpawnPointType.Enemy];
                sentryList = new List<string>(spawnZones[SpawnPointType.SentrySnake].Keys);
            }
        }

        // The cursor is post-incremented and then wrapped, so with 3 keys it gives 0, 1, 2, 0, and
        // so on.
        string selectedKey = sentryList[sentryZoneKeyId++];

        if (sentryZoneKeyId == sentryList.Count)
        {
            sentryZoneKeyId = 0;
        }


        List<Vector2> spawnPoints = spawnZones[SpawnPointType.SentrySnake][selectedKey];
        Vector2 spawnPosition = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];


        // The distance check is only made when the map size is larger than one unit; a point
        // nearer the player head than the skip distance is dropped and another zone is tried by
        // recursion, at most once per zone before the point is taken anyway.
        if (sentrySkipCount < sentryList.Count && gameModeSettings.MapSize.sqrMagnitude > 1 && Vector2.SqrMagnitude(spawnPosition - gameMode.MainSnakeHead.CurrentPosition) < distanceToSkipSQR)
        {
            sentrySkipCount++;
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "to close create sentry enemy, skip");
            return GetEnemySentryPosition();
        }
        // The skip counter resets once a point is accepted, so each new pick starts with a full
        // retry budget.
        sentrySkipCount = 0;
        return spawnPosition;
    }

    public Vector2 GetEnemySpawnPosition()
    {
        if (enemiesList == null)
        {
            enemiesList = new List<string>(spawnZones[SpawnPointType.Enemy].Keys);
        }

        string selectedKey = enemiesList[enemyZoneKeyId++];

        if (enemyZoneKeyId == enemiesList.Count)
        {
            enemyZoneKeyId = 0;
        }

        // Picks are always from the Enemy entry, which after the sentry fallback is the same
        // dictionary sentries use.
        List<Vector2> spawnPoints = spawnZones[SpawnPointType.Enemy][selectedKey];
        Vector2 spawnPosition = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];

        // Same skip rule as for sentries: a point too near the player head retries with the next
        // zone, at most once per zone before the point is taken anyway.
        if (enemySkipCount < enemiesList.Count && gameModeSettings.MapSize.sqrMagnitude > 1 && Vector2.SqrMagnitude(spawnPosition - gameMode.MainSnakeHead.CurrentPosition) < distanceToSkipSQR)
        {
            enemySkipCount++;
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "to close create sentry enemy, skip");
            return GetEnemySpawnPosition();
        }
        enemySkipCount = 0;
        return spawnPosition;
    }

    /// <summary>
    /// Follows the same rotation and skip rule as enemies, with its own cursor and counter.
    /// </summary>
    public Vector2 GetBossSpawnPosition()
    {
        if (bossesList == null)
        {
            bossesList = new List<string>(spawnZones[SpawnPointType.Boss].Keys);
        }

        string selectedKey = bossesList[bossZoneKeyId++];

        if (bossZoneKeyId == bossesList.Count)
        {
            bossZoneKeyId = 0;
        }

        List<Vector2> spawnPoints = spawnZones[SpawnPointType.Boss][selectedKey];
        Vector2 spawnPosition = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];


        // With 3 boss zones all too close, calls at skip counts 0, 1 and 2 retry, and the fourth
        // call, at 3, accepts its point. The check is skipped entirely when MapSize has a squared
        // length of 1 or less.
        if (bossSkipCount < bossesList.Count && gameModeSettings.MapSize.sqrMagnitude > 1 && Vector2.SqrMagnitude(spawnPosition - gameMode.MainSnakeHead.CurrentPosition) < distanceToSkipSQR)
        {
            bossSkipCount++;
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "to close create boss, skip");
            return GetBossSpawnPosition();
        }
        bossSkipCount = 0;
        return spawnPosition;
    }


    /// <summary>
    /// Reparents the zone to the items layer, then records its local position plus a TilesRight ×
    /// TilesDown grid of points spaced 24 apart. With 2 × 3 tiles this adds x offsets 0 and 24 and
    /// y offsets 0, 24 and 48, seven points in all, and the (0, 0) cell repeats the initial point.
    /// Converting the local position to Vector2 drops z. Points for the same type and tileset index
    /// go into one list.
    /// </summary>
    public void AddSpawnZome(SpawnPointZone _spawnZone)
    {
        _spawnZone.transform.SetParent(itemsLayer);

        Vector3 initialPoint = _spawnZone.transform.localPosition;
        List<Vector2> localPoints = new List<Vector2> { initialPoint };

        for (int i = 0; i < _spawnZone.TilesRight; i++)
        {
            for (int j = 0; j < _spawnZone.TilesDown; j++)
            {
                localPoints.Add(new Vector2(initialPoint.x + i * 24, initialPoint.y + j * 24));
            }
        }

        if (!spawnZones[_spawnZone.PointType].ContainsKey(_spawnZone.TilesetIndex))
        {
            spawnZones[_spawnZone.PointType].Add(_spawnZone.TilesetIndex, new List<Vector2>(localPoints.Count));
        }


        spawnZones[_spawnZone.PointType][_spawnZone.TilesetIndex].AddRange(localPoints);
    }
}

/*
 * Holds scene prefab data shared across the app: the setter stores a copy of the list passed in,
 * and the getter returns that stored list.
 */
using System.Collections.Generic;
using CasinoGames;
using UnityEngine;

public static class AssetBundleDataHolder 
{
    private static List<GameManager.SceneData> scenesPrefabList = null;

    public static void SetDownloadedAssetBundleData(List<GameManager.SceneData> m_SceneData)
    {
        scenesPrefabList = new List<GameManager.SceneData>(m_SceneData);
    }

    public static List<GameManager.SceneData> GetDownloadedAssetBundleData()
    {
        // A read before any set gives an empty list, not null.
        if (scenesPrefabList == null)
        {
            scenesPrefabList = new List<GameManager.SceneData>();
        }
        
        return scenesPrefabList;
    }
}

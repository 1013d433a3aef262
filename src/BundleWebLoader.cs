/*
 * Downloads the game asset bundle, shows its progress and turns the bundle's named prefabs into
 * scene data. Start runs as a coroutine: it waits for the cache, derives a cache version and polls
 * the download. On success it hands the list to AssetBundleDataHolder and GameManager.instance,
 * then unloads the bundle and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CasinoGames;
using UnityEngine;
using UnityEngine.UI;

public class BundleWebLoader : MonoBehaviour
{

    [SerializeField] private Image barImage;
    [SerializeField] private Text percentText;
   [SerializeField] private Canvas _canvas;
    [SerializeField] private GameObject _rootObject;
    [SerializeField] private GameObject uiParent;
    IEnumerator Start()
    {
        // The progress UI stays hidden unless the download is still running after two seconds.
        uiParent.SetActive(false);
        AdjustCanvas();
        barImage.fillAmount = 0;
        percentText.text = "";
        // The cache version is 1 plus the sum of the digits in Application.version: "1.2.3" gives
        // 1+1+2+3 = 7, so a version whose digits sum the same, like "1.3.2", reuses the cached
        // bundle.
        int bundleVersion = 1;
        string appVersion = Application.version;
        for (int i = 0; i < appVersion.Length; i++)
        {
            if (Char.IsDigit(appVersion[i]))
            {
                bundleVersion += int.Parse(appVersion[i].ToString() ?? "");
            }
        }
        while(!Caching.ready)
        {
            yield return null;
        }
        WWW www = WWW.LoadFromCacheOrDownload(WebConstants.GetServerUrl(WebConstants.BUNDLE_URL), bundleVersion);
        float downloadingStartTime = Time.realtimeSinceStartup;
        while (!www.isDone)
        {
            // Progress is polled every 0.05 s; a progress of 0.456 fills the bar to 0.456 and
            // shows 45%.
            percentText.text = ((int)(www.progress * 100)).ToString() + "%";
            barImage.fillAmount = www.progress;
            yield return new WaitForSeconds(0.05f);
            if (!www.isDone && (Time.realtimeSinceStartup - downloadingStartTime >= 2))
            {
                uiParent.SetActive(true);
            }
        }
        yield return new WaitForSeconds(0.05f);
        // On error a log is written and the download released; the object stays alive and no
        // scene data is handed on.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            www.Dispose();
        }
        else
        {
            AssetBundle bundle = www.assetBundle;
            List<GameManager.SceneData> loadedData = new List<GameManager.SceneData>();
            // Each asset name is paired with its scene; a name absent from the bundle gives a null
            // prefab for that scene.
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("AmericanRoulette"), Scenes.AmericanRoulette));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("AndarBahar"), Scenes.AndarBahar));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("BullRace"), Scenes.BullRace));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("CarRace"), Scenes.CarRaceGame));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("DragonVsTiger"), Scenes.DragonVsTiger));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("FunTarget"), Scenes.FunTarget));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("FunTargetTimer"), Scenes.FunTargetTimer));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("HorseGame"), Scenes.HorseGame));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("PingPong"), Scenes.PingPong));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("Spin2WinProTimer"), Scenes.Spin2WinProTimer));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("SuperOver"), Scenes.SuperOver));
            loadedData.Add(new GameManager.SceneData(bundle.LoadAsset<GameObject>("Win100"), Scenes.Win100));
            AssetBundleDataHolder.SetDownloadedAssetBundleData(loadedData);
            GameManager.instance.SetDownloadedAssetBundleData(loadedData);
            // Unloading with false frees the bundle but keeps the prefabs already loaded into the
            // scene data.
            bundle.Unload(false);
            www.Dispose();
            Destroy(this.gameObject);
        }
    }

    private void AdjustCanvas()
    {

        _canvas.worldCamera = Camera.main;
        Vector3 scale = _canvas.transform.localScale;
        // Only x is scaled, by the screen ratio over a 1366x768 reference: on 2560x1080 (about
        // 2.37 against 1.78) x grows about 1.33 times. The scale is read from the canvas but
        // applied to _rootObject.
        float referenceRatio = 1366f / 768f;
        float targetRatio = (float)Screen.width / (float)Screen.height;
        float oldScale = scale.x/referenceRatio;
        scale.x = oldScale*targetRatio;
   
        _rootObject.transform.localScale = scale;
    }
    
}

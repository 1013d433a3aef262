/*
 * Static helpers and extension methods shared by the games: opening links, finding sibling card
 * values, null-tolerant child lookups and show/hide calls, copying textures, comparing version
 * strings, mapping wheel numbers to display text and styling, and formatting quiz answers and
 * countdowns. The methods keep no state between calls. Most of the GameObject and Component
 * extensions return early on a null target, while the version, time and quiz helpers assume
 * non-null input.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using CasinoGames;
using System;

public static class CommonUtility
{
    public static void OpenURL(string url)
    {
        // In a WebGL build the page opens the link through JavaScript; elsewhere Unity's own
        // OpenURL is used.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again; this keeps the URL inside one JavaScript string
            // literal, and a null URL becomes an empty one.
            string safeUrl = (url ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
            Application.ExternalEval("window.open(\"" + safeUrl + "\")");
        }
        else
        {
            Application.OpenURL(url);
        }
    }

    /// <summary>
    /// Returns four values spaced 13 apart that include the given number; the branch chosen by
    /// number / 13 decides how many steps go down and how many go up. For example 20 gives 20 / 13
    /// ≈ 1.54, so the list is 20, 7, 33, 46.
    /// </summary>
    public static List<int> GetAllSuitNumbers(int number)
    {
        List<int> allSuits = new List<int>();
        var val = number / 13.0f;
        if (val > 3.0f)
        {
            allSuits.Add(number);
            allSuits.Add(number - 13);
            allSuits.Add(number - 26);
            allSuits.Add(number - 39);
        }
        else if (val > 2.0f)
        {
            allSuits.Add(number);
            allSuits.Add(number - 13);
            allSuits.Add(number - 26);
            allSuits.Add(number + 13);
        }
        else if (val > 1.0f)
        {
            allSuits.Add(number);
            allSuits.Add(number - 13);
            allSuits.Add(number + 13);
            allSuits.Add(number + 26);
        }
        else
        {
            allSuits.Add(number);
            allSuits.Add(number + 13);
            allSuits.Add(number + 26);
            allSuits.Add(number + 39);
        }
        return allSuits;
    }

    /// <summary>
    /// Wraps GetComponent so the caller gets the component and a found flag in one call.
    /// </summary>
    public static bool TryGetComponent<T>(this GameObject gm, out T component)
    {
        component = gm.GetComponent<T>();
        return component != null;
    }

    /// <summary>
    /// Returns false with a default value when the parent is null or no child matches the path;
    /// Transform.Find accepts slash-separated paths below the parent.
    /// </summary>
    public static bool TryGetComponentInChild<T>(this Transform parent, string childPath, out T childComponent)
    {
        {
            childComponent = default(T);

            if (parent == null)
            {
                return false;
            }

            Transform childObj = parent.Find(childPath);
            if (childObj != null)
            {
                childComponent = childObj.GetComponent<T>();
            }

            return childComponent != null;
        }
    }

    public static bool TryGetGameObjectInChild(this Transform parent, string childPath, out GameObject childObj)
    {
        {
            childObj = null;

            if (parent == null)
            {
                return false;
            }

            Transform child = parent.Find(childPath);
            if (child != null)
            {
                childObj = child.gameObject;
            }

            return childObj != null;
        }
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so childCount and the child indexes stay
    /// stable while this loop runs.
    /// </summary>
    public static void DeleteAllChild(this Transform container)
    {
        for (int i = 0; i < container.childCount; i++)
        {
            UnityEngine.Object.Destroy(container.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Copies a texture into a new CPU-readable Texture2D by drawing it into a temporary render
    /// texture and reading those pixels back.
    /// </summary>
    public static Texture2D DuplicateTexture(this Texture2D source)
    {
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    source.width,
                    source.height,
                    0,
                    RenderTextureFormat.Default,
                    RenderTextureReadWrite.Linear);

        Graphics.Blit(source, renderTex);
        RenderTexture previous = RenderTexture.active;
        // ReadPixels reads from the active render target, so the temporary texture must be active
        // here, and the previous target is restored afterwards.
        RenderTexture.active = renderTex;
        Texture2D readableTexture = new Texture2D(source.width, source.height);
        readableTexture.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableTexture.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableTexture;
    }

    /// <summary>
    /// Spaces are removed first; the string is then valid when it is non-empty and holds only
    /// digits and dots.
    /// </summary>
    public static bool IsValidVersion(this string str)
    {
        str = str.Replace(" ", "");
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }
        else
        {
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (!char.IsDigit(c))
                {
                    if (c == '.')
                    {
                        continue;
                    }
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Returns true when no update is needed. An invalid present or target version also counts as
    /// up to date, so a bad string never forces an update.
    /// </summary>
    public static bool IsAppUpToDate(string targetVersion)
    {
        string presentVersion = Application.version;
        presentVersion = presentVersion.Replace(" ", "");
        targetVersion = targetVersion.Replace(" ", "");

        if (!presentVersion.IsValidVersion())
        {
            return true; // Do not update
        }

        if (!targetVersion.IsValidVersion())
        {
            return true; // Do not update
        }

        var present = presentVersion.Split('.', StringSplitOptions.RemoveEmptyEntries);
        var target = targetVersion.Split('.', StringSplitOptions.RemoveEmptyEntries);

        int index = 0;
        // Parts are compared pairwise from the left, and the first unequal pair decides; for
        // example present 1.3 against target 1.2.9 returns true at the second part.
        for (int i = 0; i < present.Length; i++)
        {
            index = i;
            if (i < target.Length)
            {
                long presentInt = long.Parse(present[i]);
                long targetInt = long.Parse(target[i]);

                if (presentInt > targetInt)
                {
                    return true; //DO not Update
                }
                else if (presentInt < targetInt)
                {
                    return false;//Update
                }
            }
        }

        // When the target has extra parts, any extra part above zero means an update: present 1.2
        // against target 1.2.1 ends the loop at index 1, moves to 2, finds 1 and returns false,
        // while target 1.2.0 returns true.
        if (target.Length > present.Length)
        {
            index++;
            for (int i = index; i < target.Length; i++)
            {
                if (long.Parse(target[i]) > 0)
                {
                    return false;//Update
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Both Toggle overloads do nothing on a null target instead of throwing.
    /// </summary>
    public static void Toggle(this Component comp, bool isShow)
    {
        if (comp == null)
        {
            return;
        }

        comp.gameObject.SetActive(isShow);
    }

    public static void Toggle(this GameObject obj, bool isShow)
    {
        if (obj == null)
        {
            return;
        }

        obj.SetActive(isShow);
    }

    /// <summary>
    /// The numbers 37, 38, 00 and 0 are centred and green. The listed red numbers are left-aligned
    /// and typed Red, but drawn in red only in the AmericanRoulette scene and in white elsewhere.
    /// Every other number is right-aligned, white and typed Black.
    /// </summary>
    public static TextProperties GetTextProperties(string num)
    {
        switch (num)
        {
            case "37":
            case "38":
            case "00":
            case "0":
                return new TextProperties(Color.green, TextAnchor.MiddleCenter, TextProperties.ColorType.Green);

            case "1":
            case "3":
            case "5":
            case "7":
            case "9":
            case "12":
            case "14":
            case "16":
            case "18":
            case "19":
            case "21":
            case "23":
            case "25":
            case "27":
            case "30":
            case "32":
            case "34":
            case "36":
                // Reads the current scene from GameManager.instance, so that instance must exist
                // before this is called.
                if (GameManager.instance.GetCurrentScene() == Scenes.AmericanRoulette)
                {
                    return new TextProperties(Color.red, TextAnchor.MiddleLeft, TextProperties.ColorType.Red);
                }
                else
                {
                    return new TextProperties(Color.white, TextAnchor.MiddleLeft, TextProperties.ColorType.Red);
                }

            default:
                return new TextProperties(Color.white, TextAnchor.MiddleRight, TextProperties.ColorType.Black);
        }
    }

    /// <summary>
    /// Scenes in the first group get the number back unchanged.
    /// </summary>
    public static string ConvertWheelNumberIntoLocalValue(string num, Scenes sceneName)
    {
        if (sceneName == Scenes.PingPong ||
            sceneName == Scenes.Win100 || 
            sceneName == Scenes.HorseGame ||
            sceneName == Scenes.CarRaceGame ||
            sceneName == Scenes.AndarBahar)
        {
            return num;
        }
        if (sceneName == Scenes.AmericanRoulette ||
           sceneName == Scenes.RouletteTimer ||
           sceneName == Scenes.FunCasino)
        {
            // In these three scenes 37 is shown as 0 and 38 as 00.
            if (num == "37")
            {
                num = "0";
            }
            else if (num == "38")
            {
                num = "00";
            }
        }
        else
        {
            // In any remaining scene only 10 is rewritten, to 0.
            if (num == "10")
            {
                num = "0";
            }
        }
        return num;
    }

    public static void SetActiveStatus(this GameObject obj, bool isShow)
    {
        if (obj == null)
        {
            return;
        }

        obj.SetActive(isShow);
    }

    public static void SetInteractable(this UnityEngine.UI.Button btn, bool isShow)
    {
        if (btn == null)
        {
            return;
        }

        btn.interactable = isShow;
    }

    /// <summary>
    /// Empty text gives an empty string; float and double values go through MakeString, and every
    /// other type uses ToString.
    /// </summary>
    public static string ParseQuizAnswer(this object obj)
    {
        if (string.IsNullOrEmpty(obj.ToString()))
        {
            return "";
        }

        if (obj.GetType() == typeof(int))
        {
            return obj.ToString();
        }
        if (obj.GetType() == typeof(float))
        {
            return ((float)obj).MakeString();
        }
        if (obj.GetType() == typeof(double))
        {
            return ((double)obj).MakeString();
        }
        return obj.ToString();
    }

    /// <summary>
    /// Formats a count of seconds as hh:mm:ss with each part padded to two digits. For example 7
    /// gives 00:00:07, and 3725 gives 62 minutes and 5 seconds, then 1 hour and 2 minutes, so
    /// 01:02:05.
    /// </summary>
    public static string ParseRemainingTime(this int remainingTime)
    {
        if (remainingTime < 60)
        {
            if (remainingTime < 10)
            {
                return "00" + ":" + "00" + ":" + "0" + remainingTime.ToString();
            }

            return "00" + ":" + "00" + ":" + remainingTime.ToString();
        }

        int minutes = remainingTime / 60;
        int seconds = remainingTime % 60;

        int hrs = 0;
        int mins = 0;
        if (minutes >= 60)
        {
            hrs = minutes / 60;
            mins = minutes % 60;
        }
        else
        {
            mins = minutes;
        }

        string totalTime = "";

        if (hrs < 10)
        {
            totalTime += "0";
        }
        totalTime += hrs.ToString();
        totalTime += ":";

        if (mins < 10)
        {
            totalTime += "0";
        }
        totalTime += mins.ToString();
        totalTime += ":";

        if (seconds < 10)
        {
            totalTime += "0";
        }
        totalTime += seconds.ToString();

        return totalTime;
    }
}

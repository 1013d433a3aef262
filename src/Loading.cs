/*
 * Shows the graphics device name, then picks how to continue from that name. Recognised adapters
 * wait one second on a coroutine and load the next scene. Any other adapter opens the web build in
 * Chrome or Firefox, whichever is installed, or shows an error text if neither is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;


public class Loading : MonoBehaviour
{
    /// <summary>
    /// Both are assigned in the Inspector; errortext is only enabled, never disabled, here.
    /// </summary>
    public Text errortext, graphicsname;
    private void Start()
    {        
        graphicsname.text = SystemInfo.graphicsDeviceName;

        // Lower-casing makes each substring test case-insensitive; every match starts the same
        // coroutine.
        if (SystemInfo.graphicsDeviceName.ToLower().Contains("intel"))
            StartCoroutine("waitsometime");
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("nvidia"))
            StartCoroutine("waitsometime");
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("geforce"))
            StartCoroutine("waitsometime");
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("radeon"))
            StartCoroutine("waitsometime");
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("vega"))
            StartCoroutine("waitsometime");
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("software adapter"))
            StartCoroutine("waitsometime");
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("softwareadaptar"))
            StartCoroutine("waitsometime");
        else if (SystemInfo.graphicsDeviceName.ToLower().Contains("software adaptar"))
            StartCoroutine("waitsometime");
        else
        {    
            // browsers() checks fixed install paths, so a browser installed elsewhere falls
            // through to the error text.
            if (browsers() == "chrome")                        Process.Start("chrome.exe", "https://cardgame.example/webbuild4/");
            else if (browsers() == "mozilla")                  Process.Start("firefox.exe", "https://cardgame.example/webbuild4/");
            else                                               errortext.enabled = true;
        }
    }
    /// <summary>
    /// Started by its string name, so renaming it breaks every StartCoroutine call above.
    /// </summary>
    IEnumerator waitsometime()
    {
        yield return new WaitForSeconds(1);
        // Loads the scene at build index 1.
        Application.LoadLevel(1);
    }
    // Update is called once per frame
    void Update()
    {

    }

    string browsers()
    {
        // "explorer" stays the result when no listed path exists.
        string value = "explorer";

        if (File.Exists(@"C:\Program Files (x86)\Google\Chrome\Application\chrome.exe") ||
       File.Exists(@"C:\Program Files\Google\Chrome\Application\chrome.exe"))
        {
            value = "chrome";
        }
        else if (File.Exists(@"C:\Program Files (x86)\Mozilla Firefox\firefox.exe") ||
            File.Exists(@"C:\Program Files\Mozilla Firefox\firefox.exe"))
        {
            value = "mozilla";
        }
        return value;
    }
}

// Stand-in for the SmartDLL receipt printer plug-in: a plain device stand-in that writes each
// document it is asked to print (its text, image paths and layout) to a numbered file in the
// "printer" folder of the run, and logs it.
using System.IO;
using UnityEngine;

namespace SmartDLL
{
    public class SmartPrinter
    {
        /// <summary>
        /// Prints the text with the two images (file paths) under it.
        /// </summary>
        public void PrintDocument(string text, string imagePath1, string imagePath2, int distance, int fontSize, string fontName)
        {
            string folder = Path.Combine(EngineHost.RunDirectory, "printer");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "document_" + (Directory.GetFiles(folder).Length + 1).ToString("0000") + ".txt");
            File.WriteAllText(file, text + "\n[image] " + imagePath1 + "\n[image] " + imagePath2
                + "\n[layout] distance " + distance + ", font " + fontName + " " + fontSize + "\n");
            Debug.Log("Printed " + file);
        }
    }
}

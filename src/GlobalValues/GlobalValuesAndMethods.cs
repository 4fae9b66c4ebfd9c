/*
 * Process-wide shared state and helpers. MainValues keeps public static references to scene
 * transforms, the game-event object and curves, plus level settings and play flags that any code
 * can read or write. GetCI lazily builds one culture whose decimal separator is a dot, so numbers
 * parse the same under any device locale. Methods adds an array append extension, a search for an
 * unused level file name, and a 0–1 progress value for moving pieces. MoveProgress reads
 * MainValues.levelProgress, so that transform must be assigned first. InvokeEvents holds a static
 * camera shake delegate.
 */
namespace GlobalValues
{
    using System.Globalization;
    using UnityEngine;
    public class MainValues
    {
        public static CultureInfo GetCI()
        {
            // Built on the first call and cached. The clone keeps the current culture's other
            // settings and only changes the decimal separator, so "0.3" parses as three tenths
            // everywhere.
            if(ci == null)
            {
                ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                ci.NumberFormat.NumberDecimalSeparator = ".";
            }

            return ci;
        }

        public static Transform levelProgress = null;
        public static Transform camera = null;
        public static Transform ball = null;
        public static GameEvents gameEvents = null;
        public static AnimationCurve[] curves = null;

        public static short[] levelStyle = new short[4];
        public static string levelPath = "null";
        public static byte[] enemyType = new byte[1];
        public static byte[] levelIdentifier = new byte[] { 108, 06, 05, 76, 53, 95, 127};

        public static bool loose = false;
        public static bool win = false;
        public static bool editor = false;
        public static bool preview = false;
        public static bool startPortal = false;
        public static bool useHud = true;
        public static bool showFPS = false;
        public static bool invencible = false;
        public static bool useDebugger = true;

        public static float deletePos = -4f;
        public static float levelSpeed = 8f;
        public static float levelLength = 30f;
        public static float startPos = 0f;
        public static float widthSize = 1f;
        public static float lastEditorPos = 0f;
        public static float moveReactionDistance = 5.5f;
        public static float moveFinishOffset = 2.5f;
        public static float gameSpeed = 1f;

        private static CultureInfo ci = null;
    }

    public static class Methods
    {
        public static T[] Append<T>(this T[] array, T item)
        {
            if (array == null)
            {
                // A null array becomes a one-element array instead of an error.
                return new[] {item};
            }

            // Resize puts a new, longer array into the local parameter, so callers must keep the
            // returned array. A bare arr.Append(x) leaves the caller's arr unchanged.
            System.Array.Resize(ref array, array.Length + 1);
            array[array.Length - 1] = item;

            return array;
        }

        public static string NextAvaliableFile()
        {
            var found = false;
            string path = "null";
            var i = 0;
            while(!found)
            {
                // Starts at the number of files already in Levels and counts upward. With 3 files
                // it tries level3, then level4, and so on until a name is free. The folder is
                // listed again on every attempt.
                string attempt = Application.persistentDataPath + string.Format("/Levels/level{0}", System.IO.Directory.GetFiles(Application.persistentDataPath + "/Levels").Length + i);
                if(!SimpleFileBrowser.FileBrowserHelpers.FileExists(attempt))
                {
                    found = true;
                    path = attempt;
                }
                i++;
            }
            return path;
        }

        /// <summary>
        /// How far a moving piece of the given row has come: 0 until the level progress is within
        /// moveReactionDistance of the row, 1 once it is within moveFinishOffset.
        /// </summary>
        public static float MoveProgress(float row)
        {
            // With the defaults 5.5 and 2.5 and row 10, the result is 0 up to z 4.5, 0.5 at z 6
            // and 1 from z 7.5. InverseLerp clamps it to that range.
            return Mathf.InverseLerp(row - MainValues.moveReactionDistance, row - MainValues.moveFinishOffset, MainValues.levelProgress.position.z);
        }
    }

    public delegate void Shake(float intensity, float time);

    public class InvokeEvents
    {
        /// <summary>
        /// A static slot that stays null until some code assigns a handler.
        /// </summary>
        public static Shake CameraShake;
    }
}

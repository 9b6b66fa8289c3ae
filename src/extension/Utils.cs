using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace extension
{
    /// <summary>
    /// Save files, bundled data and small helpers. Saves are plain JSON in
    /// Application.persistentDataPath; the bundled defaults and the level files are TextAssets in
    /// Resources/Data, named as the file without its extension. The key and password parameters are
    /// kept for the callers; nothing is encrypted.
    /// </summary>
    public static class Utils
    {
        const string DataFolder = "Data/";

        /// <summary>
        /// Reads the save, or the bundled default when there is no save yet; data is left as it is
        /// when there is neither.
        /// </summary>
        public static void LoadGameData<T>(string fileName, ref T data, string password = null)
        {
            string path = Path.Combine(Application.persistentDataPath, fileName);
            string json = File.Exists(path) ? File.ReadAllText(path) : GetJsonResouse(fileName, password);
            if (json != null)
            {
                data = JsonUtility.FromJson<T>(json);
            }
        }

        public static void SaveData<T>(string fileName, T data, bool isOpenFile = true, string password = null)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), JsonUtility.ToJson(data));
        }

        /// <summary>
        /// Reads a bundled file only, such as a level; data is left as it is when there is none.
        /// </summary>
        public static void LoadGameDataResource<T>(string fileName, ref T data, string password = null)
        {
            string json = GetJsonResouse(fileName, password);
            if (json != null)
            {
                data = JsonUtility.FromJson<T>(json);
            }
        }

        /// <summary>
        /// The text of the bundled file, or null when there is none.
        /// </summary>
        public static string GetJsonResouse(string fileName, string password)
        {
            TextAsset asset = Resources.Load<TextAsset>(DataFolder + Path.GetFileNameWithoutExtension(fileName));
            return asset == null ? null : asset.text;
        }

        public static int ConvertStringToInt(string target)
        {
            return Extension.ConvertStringToInt(target);
        }

        /// <summary>
        /// The launch velocity that carries a body from origin, fired angle degrees above the
        /// horizontal, under a gravity of 9.81 (as MovementCurve bends it), onto the point offsetX
        /// beside the target. NaN when no such shot exists, e.g. when the point is too high for the
        /// angle.
        /// </summary>
        public static Vector3 BallisticVel(Transform target, Transform origin, float angle, float offsetX)
        {
            const float gravity = 9.81f;
            float dx = target.position.x + offsetX - origin.position.x;
            float dy = target.position.y - origin.position.y;
            float a = angle * Mathf.Deg2Rad;
            float distance = Mathf.Abs(dx);
            float speed = Mathf.Sqrt(gravity * distance * distance / (2f * Mathf.Cos(a) * Mathf.Cos(a) * (distance * Mathf.Tan(a) - dy)));
            return new Vector3(Mathf.Sign(dx) * speed * Mathf.Cos(a), speed * Mathf.Sin(a), 0f);
        }

        /// <summary>
        /// For StartCoroutine: waits waitTime scaled seconds, then calls method.
        /// </summary>
        public static IEnumerator WaitForSecondsThenExecute(Action method, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            method();
        }

        /// <summary>
        /// The unit direction angle degrees counter-clockwise from +x: 0 is right, 90 up, -30 right
        /// and down.
        /// </summary>
        public static Vector3 AngleToVector(this float angle)
        {
            float a = angle * Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f);
        }
    }
}

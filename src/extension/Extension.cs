/*
 * Extension helpers for animated button presses, setting colors, saving and loading JSON under
 * Application.persistentDataPath, reading digits from a string, and delayed callbacks. Both
 * AnimateBtn overloads share the static isAnimateBtn flag with Complete, which clears it after the
 * callback has run. A press is ignored while the target transform is tweening or while the flag is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace extension
{
    public static class Extension 
    {
        static bool isAnimateBtn;

        public static void AnimateBtn(this Button btn, UnityEngine.Events.UnityAction method)
        {
            if (DOTween.IsTweening(btn.transform) || isAnimateBtn)
            {
                return;
            }

            SoundManager.Ins.PlayClipSingle(TypeClip.click, 1);

            // Killing earlier tweens and resetting the scale makes every press start from full
            // size. The yoyo pair shrinks to 0.9 and back in 0.06 seconds, and SetUpdate(true)
            // runs it on unscaled time, so it still plays while Time.timeScale is 0.
            btn.transform.DOKill();
            btn.transform.localScale = new Vector3(1, 1, 1);
            btn.transform.DOScale(0.9f, 0.03f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).OnComplete(() =>
            {
                Complete(method);
            });
        }

        /// <summary>
        /// The same press animation for a plain GameObject, without the click sound.
        /// </summary>
        public static void AnimateBtn(this GameObject obj, UnityEngine.Events.UnityAction method)
        {
            if (DOTween.IsTweening(obj.transform) || isAnimateBtn)
            {
                return;
            }
            obj.transform.DOKill();
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.DOScale(0.9f, 0.03f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).OnComplete(() =>
            {
                Complete(method);
            });
        }


        /// <summary>
        /// If method throws, isAnimateBtn is not reset.
        /// </summary>
        static void Complete(UnityEngine.Events.UnityAction method)
        {
            method?.Invoke();
            isAnimateBtn = false;
        }


        public static void ChangeColor(this SpriteRenderer sprite, Color newColor)
        {
            if(sprite == null)
            {
                return;
            }
            Color c = sprite.color;
            c = newColor;
            sprite.color = c;
        }

        public static void ChangeColor(this Text txt, Color newColor)
        {
            if (txt == null)
            {
                return;
            }
            Color c = txt.color;
            c = newColor;
            txt.color = c;
        }

        public static void ChangeColor(this TMPro.TextMeshPro txt, Color newColor)
        {

            Color c = txt.color;
            c = newColor;
            txt.color = c;
        }
        public static void ChangeColor(this TextMesh txt, Color newColor)
        {

            Color c = txt.color;
            c = newColor;
            txt.color = c;
        }
        public static void ChangeColor(this Image txt, Color newColor)
        {

            Color c = txt.color;
            c = newColor;
            txt.color = c;
        }
        /// <summary>
        /// Reading render.material gives the renderer its own material instance, so only this
        /// renderer's color changes.
        /// </summary>
        public static void ChangeColor(this Renderer render, Color newColor)
        {

            Color c = render.material.color;
            c = newColor;
            render.material.color = c;
        }
        /// <summary>
        /// Serializes obj with JsonUtility and overwrites any existing file of that name.
        /// </summary>
        public static void SaveData<T>(this T obj, string nameFile, bool isOpenFile = true)
        {
            string contentPacket = JsonUtility.ToJson(obj);

            File.WriteAllText(Application.persistentDataPath + "/" + nameFile, contentPacket);
        }

        /// <summary>
        /// Loads from the saved file if it exists, and otherwise parses the JSON that
        /// Utils.GetJsonResouse returns for nameFile. Both paths replace obj, so callers must use
        /// the returned value.
        /// </summary>
        public static T LoadGameData<T>(this T obj, string nameFile)
        {
            string filePath = Application.persistentDataPath + "/" + nameFile;
            if (File.Exists(filePath))
            {
                string dataAsJson = File.ReadAllText(filePath);
                obj = JsonUtility.FromJson<T>(dataAsJson);
            }
            else
            {
                obj = JsonUtility.FromJson<T>(Utils.GetJsonResouse(nameFile, "pass"));
            }
            
            return obj;
        }

        /// <summary>
        /// Parses the first run of digits: "level12b3" gives 12. No digits, or a number too large
        /// for int, makes TryParse fail, which gives 0.
        /// </summary>
        public static int ConvertStringToInt(this string target)
        {
            int id = 0;
            string num = Regex.Match(target, @"\d+").Value;
            int.TryParse(num, out id);
            return id;
        }

        /// <summary>
        /// The callback waits on scaled time, so it never fires while Time.timeScale is 0, and it
        /// is dropped if mono's GameObject is deactivated or destroyed.
        /// </summary>
        public static void StartDelayMethod(this MonoBehaviour mono, float time, Action callback)
        {
            mono.StopCoroutine(Delay(time, callback));
            mono.StartCoroutine(Delay(time, callback));
        }
        public static IEnumerator Delay(float time, Action callBack)
        {
            yield return new WaitForSeconds(time);
            callBack?.Invoke();
        }

        public static IEnumerator ChangeSpeed(this float speed, float v_start, float v_end, float duration)
        {
            float elapsed = 0.0f;
            // Steps the value toward v_end once per frame; for example, halfway through the
            // duration it holds the midpoint. A duration of zero or less skips the loop entirely.
            while (elapsed < duration)
            {
                speed = Mathf.Lerp(v_start, v_end, (elapsed / duration));
                elapsed += Time.deltaTime;
                yield return null;
            }
            speed = v_end;
        }
    }
}

/*
 * Provides a string extension that removes every carriage return, keeping line feeds.
 */
using System;
using DG.Tweening;
using Firebase.RemoteConfig;
using UnityEngine;

public static class APIExtention
{
    public static string CorrectString(this string input)
    {
        return input.Replace("\r", string.Empty);
    }
}

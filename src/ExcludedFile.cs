/*
 * Serializable record that pairs a Unity asset with its current and original source strings and a
 * folder string.
 */
using System;
using UnityEngine;

[Serializable]
public struct ExcludedFile
{
    public UnityEngine.Object file;
    public string currentSrc;
    public string originalSrc;
    public string uidFolder;
}

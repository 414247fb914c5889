/*
 * MissionData pairs a mission type with its image, title and guide text for the inspector list in
 * MissionDialog, and MissionDialogContext carries the requested type, count and close callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class MissionData
{
    public MissionType missionType;
    public Sprite sprite;
    public string title;
    public string guide;
}

public class MissionDialogContext : DialogContext
{
    public MissionType MissionType;
    public int Count;
    public Action OnClose;

    public MissionDialogContext() : base(null)
    {
    }
}

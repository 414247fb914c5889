/*
 * Context for a photo battle win dialog; it holds no data of its own and passes null to its base.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.Events;

public class PhotoBattleWinContext : DialogContext
{
    public PhotoBattleWinContext() : base(null)
    {
    }
}

using Reg.Modules;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.Events;
using Reg.Analytics;

public class PhotoBattleWinContext : DialogContext
{
    /// <summary>
    /// Passes a null to the base context.
    /// </summary>
    public PhotoBattleWinContext() : base(null)
    {
    }
}

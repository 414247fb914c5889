/*
 * Shows a short, self-closing mission notice. Awake indexes the inspector's MissionData list by
 * mission type, and Show then fills in the title, guide, image and count for the requested type.
 * The dialog closes itself after 3 seconds, and the caller's OnClose runs as part of Close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class MissionDialog : Dialog<MissionDialogContext>
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text guideText;
    [SerializeField] private Text countText;
    [SerializeField] private Image missionImg;

    [SerializeField] private List<MissionData> dataList;

    private readonly Dictionary<MissionType, MissionData> missionDic = new Dictionary<MissionType, MissionData>();
    private MissionData missionData;

    public static void ShowDialog(MissionType missionType, int count, System.Action onClose)
    {
        DialogUtil.ShowDialogWithContext<MissionDialogContext>(nameof(MissionDialog), new MissionDialogContext
        {
            MissionType = missionType,
            Count = count,
            OnClose = onClose,
        }, null);
    }

    protected override void Awake()
    {
        base.Awake();

        // Dictionary.Add throws if two list entries share a mission type, so each type may appear
        // only once in dataList.
        dataList.ForEach(data => { missionDic.Add(data.missionType, data); });
    }

    public override void Show()
    {
        base.Show();

        // The indexer throws if the requested type has no entry in dataList. A count of 5 displays
        // as "X 5".
        missionData = missionDic[dialogContext.MissionType];
        titleText.text = missionData.title;
        guideText.text = missionData.guide;
        countText.text = $"X {dialogContext.Count}";
        missionImg.sprite = missionData.sprite;

        // The timer is tied to this dialog and closes it 3 seconds after it is shown.
        Timer.Schedule(3f, Close, this);
    }

    public override void Close()
    {
        // The caller's callback runs before the base close.
        dialogContext.OnClose?.Invoke();

        base.Close();
    }

    /// <summary>
    /// This override does not close the dialog, so it still ends through the timer or a direct
    /// Close call.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        return true;
    }
}

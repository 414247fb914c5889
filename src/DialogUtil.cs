using UnityEngine;

/// <summary>
/// Opens a dialog from its prefab, Resources/Dialogs/&lt;name&gt;.
/// </summary>
public static class DialogUtil
{
    /// <summary>Instantiates the dialog (under parent when one is given) and shows it.</summary>
    public static Dialog ShowDialog(string name, Transform parent = null)
    {
        var dialog = Create(name, parent);
        dialog.Show();
        return dialog;
    }

    /// <summary>Instantiates the dialog, hands it the context and shows it.</summary>
    public static Dialog ShowDialogWithContext<T>(string name, T context, Transform parent = null) where T : DialogContext
    {
        var dialog = Create(name, parent);
        ((Dialog<T>)dialog).ShowWithContext(context);
        return dialog;
    }

    private static Dialog Create(string name, Transform parent)
    {
        var prefab = Resources.Load<GameObject>("Dialogs/" + name);
        var go = Object.Instantiate(prefab, parent);
        return go.GetComponent<Dialog>();
    }
}

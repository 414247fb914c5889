/*
 * After base session setup, moves both areas first in sibling order, then reparents upArea under
 * scanChild.
 */
using UnityEngine;

public class NightGameArea : GameArea
{
    [SerializeField] Transform scanChild;

    public override void SetGameSession(GameSession session)
    {
        base.SetGameSession(session);

        upArea.transform.SetAsFirstSibling();
        downArea.transform.SetAsFirstSibling();

        upArea.transform.SetParent(scanChild);
    }
}

/*
 * Opens the arena variant of the battle start screen, filled the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleStart_Arena : UIBattleStart
{
    public static void ShowUIHelper(BattlenetUser _myUser, BattlenetUser _opponentUser)
    {
        UIManager.Instance.ShowUI_N<UIBattleStart_Arena>(_myUser, _opponentUser);
    }
}

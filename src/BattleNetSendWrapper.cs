/*
 * Wraps an outgoing battle request with its packet type and, in live network play, shows an arrow
 * from the card or unit being used to its target tile until the request is sent. Create builds the
 * wrapper and runs Init, which picks and places the arrow. Send then clears the arrow, stamps the
 * packet with the next shared sequence number and the local team, and hands it to BattleNet.
 * IsEqual lets callers match a held wrapper against a new request by card uid.
 */
using UnityEngine;

public class BattleNetSendWrapper
{
   public BattleNetPacketSend packet_type;
    public BattleNet.PacketSendBase packet;
    /// <summary>
    /// Set by Init for live, non-EndTurn requests; ClearObject hides it and sets it back to null,
    /// so repeat clears do nothing.
    /// </summary>
    public ArrowBase arrow;

    // Packet Total Seq
    public static int totalSeq = 0;

    public static BattleNetSendWrapper Create(BattleNetPacketSend _packet_type, BattleNet.PacketSendBase _packet)
    {
        BattleNetSendWrapper wrapper = new BattleNetSendWrapper();
        wrapper.packet_type = _packet_type;
        wrapper.packet = _packet;
        // Init assigns both fields again; calling it here is what builds the arrow.
        wrapper.Init(_packet_type, _packet);

        return wrapper;
    }

    public void Init(BattleNetPacketSend _packet_type, BattleNet.PacketSendBase _packet)
    {
        this.packet_type = _packet_type;
        this.packet = _packet;

        BattleNetMode eBattleNetMode = BattleNet.Instance.GetBattleNetMode();
        // In replay, replay challenge and single modes no arrow is made, and any earlier arrow is
        // not cleared.
        if (eBattleNetMode == BattleNetMode.replay || eBattleNetMode == BattleNetMode.replay_challenge || eBattleNetMode == BattleNetMode.single)
            return;

        // 최근 입력 처리
        ClearObject();

        // EndTurnReq has no source or target, so it only clears the old arrow.
        if (_packet_type == BattleNetPacketSend.EndTurnReq)
            return;

        BattleNet.PacketUnitReq unitPacket = this.packet as BattleNet.PacketUnitReq;

        Vector3 startPosition = Vector3.zero;
        Vector3 endPosition = Vector3.zero;
        // Card arrows use the main UI root's local coordinates. The card is projected with the UI
        // camera and the tile with the world camera, then each screen point is mapped into the UI
        // root through the UI camera. If the card is missing, both ends stay at zero; if only the
        // tile is missing, just the end does.
        if (_packet_type == BattleNetPacketSend.UseCardReq)
        {
            arrow = ArrowManager.Instance.GetSendArrow(eArrow.send_Card);
            
            // 사용 카드
            UICardBase_N card = UIManager.Instance.GetUI_N<UIBattleHudNew>().GetCardFromUid(unitPacket.card_uid);
            if (card != null)
            {
                Camera cam = SoulzMain.Instance.GetUICamera();
                Vector2 scrPosition = RectTransformUtility.WorldToScreenPoint(cam, card.transform.position);
                Vector2 point;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), scrPosition, cam, out point);
                startPosition = point;

                // 사용 타일
                Tile_N tile = BoardManager.Instance.FindTile(unitPacket.x, unitPacket.z);
                if (tile != null)
                {
                    Camera cam2 = SoulzMain.Instance.GetWorldCamera();
                    Vector2 scrPosition2 = RectTransformUtility.WorldToScreenPoint(cam2, tile.transform.position);
                    Vector2 point2;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), scrPosition2, cam, out point2);
                    endPosition = point2;
                }
            }
        }
        else
        {
            // Attack and move arrows use the raw world positions of the pawn, found by card_uid,
            // and of the tile.
            if (_packet_type == BattleNetPacketSend.AttackReq)
                arrow = ArrowManager.Instance.GetSendArrow(eArrow.send_Attack);
            else if (_packet_type == BattleNetPacketSend.MoveReq)
                arrow = ArrowManager.Instance.GetSendArrow(eArrow.send_Move);

            // 사용 유닛
            Pawn pawn = BoardManager.Instance.FindPawn(unitPacket.card_uid);
            if (pawn != null)
            {
                startPosition = pawn.transform.position;
            }

            // 사용 타일
            Tile_N tile = BoardManager.Instance.FindTile(unitPacket.x, unitPacket.z);
            if (tile != null)
            {
                endPosition = tile.transform.position;
            }
        }

        arrow.SetPosition(startPosition, endPosition);
    }

    public void ClearObject()
    {
        if (arrow != null)
        {
            arrow.HideArrow();
            arrow = null;
        }
    }

    public void SetActiveArrow(bool _active)
    {
        if (arrow != null)
        {
            arrow.gameObject.SetActive(_active);
        }
    }

    public bool Send()
    {
        ClearObject();

        // The counter is static and shared by every wrapper, so the first send gets 1 and the next
        // gets 2.
        BattleNetSendWrapper.totalSeq++;
        packet.seq_num = BattleNetSendWrapper.totalSeq;
        packet.team = BattlenetController.Instance.m_myUser.Team;
        BattleNet.Instance.Send(packet_type, packet);

        return true;
    }

    public bool IsEqual(BattleNetPacketSend _packet_type, BattleNet.PacketSendBase _inPacket)
    {
        // The packet type argument is ignored, so an attack and a move with the same card_uid
        // match. If either packet is not a PacketUnitReq, the result is false.
        BattleNet.PacketUnitReq currentPacket = this.packet as BattleNet.PacketUnitReq;
        BattleNet.PacketUnitReq inPacket = _inPacket as BattleNet.PacketUnitReq;
        if (currentPacket != null && inPacket != null && currentPacket.card_uid == inPacket.card_uid)
            return true;

        return false;
    }
}

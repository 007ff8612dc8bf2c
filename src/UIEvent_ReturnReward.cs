/*
 * Event page for a return reward. InitOnce clears the header texts and builds a scroller from a
 * template cell made from the ui asset bundle. ShowUI hides the whole page, asks the server for
 * reward data and, on success, shows either the reward header and list or an empty-event message.
 * The response is kept in _returnReward, which SetCellView reads for each row, so rows stay blank
 * until it arrives. On a failed request every element stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;

using TBL.EventTable;

public class UIEvent_ReturnReward : UIEventPageBase {
	private SoulzScrollerController m_scroler;
	private Net.ReturnReward _returnReward;
	private bool is_inited;

	private List<UICell_ReturnReward> cells = new List<UICell_ReturnReward>();

	public UIEvent_ReturnReward() {
	}
	public override void InitOnce() {
		if (is_inited) {
			return;
		}

		transform.FindChild<Text>("Title_text").text = string.Empty;
		transform.FindChild<Text>("LeftTime_text").text = string.Empty;
		transform.FindChild<Text>("Duration_num").text = string.Empty;
		UICell_ReturnReward _cell = CreateCell(this.transform);

		m_scroler = transform.Find("Contents").gameObject.AddComponent<SoulzScrollerController>();
		m_scroler.Set(0
			, (int)_cell.GetComponent<LayoutElement>().minHeight
			, _cell.gameObject
			, SetCellView
		);

		is_inited = true;
	}

	/// <summary>
	/// CreateUI
	/// </summary>
	private UICell_ReturnReward CreateCell(Transform _parent) {
		// Returns null when the bundle yields no object; otherwise the copy is parented inactive
		// with its local layout kept (worldPositionStays false) and gets an initialized
		// UICell_ReturnReward.
		GameObject _uiCell_ReturnReward = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_ReturnReward");
		if (_uiCell_ReturnReward == null) {
			return null;
		}

		_uiCell_ReturnReward.SetActive(false);

		_uiCell_ReturnReward.transform.SetParent(_parent, false);

		var __CellComponent = _uiCell_ReturnReward.AddComponent<UICell_ReturnReward>();
		if (__CellComponent != null) {
			__CellComponent.InitOnce();
		}

		return __CellComponent;
	}
	public override void ShowUI() {
		InitOnce();

		base.ShowUI();

		// Everything is hidden before the request so nothing from an earlier show is visible while
		// the response is pending.
		transform.Find("Contents").gameObject.SetActive(false);
		transform.Find("Title_text").gameObject.SetActive(false);
		transform.Find("LeftTime_text").gameObject.SetActive(false);
		transform.Find("Duration_num").gameObject.SetActive(false);
		transform.Find("EmptyEvent").gameObject.SetActive(false);
		transform.Find("EmptyEvent/NoEvent_text").gameObject.SetActive(false);

		Net.Instance.GetReturnRewardData(delegate (bool success, Net.ReturnReward returnReward) {
			if (success) {
				_returnReward = returnReward;
				// A null payload or an rid of 0 counts as no event.
				bool isEmpty = returnReward == null || returnReward.rid == 0;
				transform.Find("Contents").gameObject.SetActive(isEmpty == false);
				transform.Find("Title_text").gameObject.SetActive(isEmpty == false);
				transform.Find("LeftTime_text").gameObject.SetActive(isEmpty == false);
				transform.Find("Duration_num").gameObject.SetActive(isEmpty == false);
				transform.Find("EmptyEvent").gameObject.SetActive(isEmpty == true);
				transform.Find("EmptyEvent/NoEvent_text").gameObject.SetActive(isEmpty == true);

				if (isEmpty) {
					transform.FindChild<Text>("EmptyEvent/NoEvent_text").text = Util.Format(TableUtil.GetString(1100005022), TableUtil.GetString(1100005006));
				}
				else {
					System.DateTime startDate = Util.ServerDateTime2LocalDateTime(returnReward.start_date);
					System.DateTime endDate = Util.ServerDateTime2LocalDateTime(returnReward.end_date);
					// Minutes left are the local end time minus now, truncated, so 90.7 minutes
					// becomes 90.
					int leftMinute = (int)endDate.Subtract(System.DateTime.Now).TotalMinutes;
					transform.FindChild<Text>("Title_text").text = returnReward.refund_event_name;
					transform.FindChild<Text>("LeftTime_text").text = Util.Format(TableUtil.GetString(1100005015), Util.ConvertMinuteTimeToString(leftMinute));
					transform.FindChild<Text>("Duration_num").text = startDate.ToString("MM.dd HH:mm") + "~" + endDate.ToString("MM.dd HH:mm");
					m_scroler.SetCount(returnReward.refund_list.Count);
				}
			}
		});
	}

	public override void HideUI() {
		base.HideUI();
	}

	/// <summary>
	/// 데이터를 이용해서 갱신해준다.
	/// </summary>
	private void SetCellView(GameObject _Go, int _dataIndex) {
		// _returnReward is null until the first successful response.
		if (_Go == null || _returnReward == null) {
			return;
		}

		// Indices past refund_list hide the cell, and each shown cell gets its entry together with
		// total_use.
		if (_returnReward.refund_list.Count <= _dataIndex) {
			_Go.SetActive(false);
			return;
		}

		_Go.SetActive(true);

		var _cell = _Go.GetComponent<UICell_ReturnReward>();
		_cell.SetData(_returnReward.refund_list[_dataIndex], _returnReward.total_use);
	}
}

/*
 * Review-prompt popup: title and message write straight into their labels, and each of the three
 * buttons runs its own callback if one was set. An unset callback makes its button do nothing.
 */
using UnityEngine;

/// <summary>
/// レビュー誘導ポップアップ.
/// </summary>
public class ReviewPopup : MonoBehaviour {

	/// <summary>
	/// プロパティ.
	/// </summary>
	public string title{ set{ this.uiTitleLabel.text = value; } }
	public string message{ set{ this.uiMessageLabel.text = value; } }
	public System.Action reviewCallback{ get; set; }
	public System.Action laterReviewCallback{ get; set; }
	public System.Action noReviewCallback{ get; set; }

	/// <summary>
	/// レビューを行うボタン押下した時の処理.
	/// </summary>
	public void Review() {
		if (this.reviewCallback != null) {
			this.reviewCallback ();
		}
	}

	/// <summary>
	/// 後でレビューを行うボタン押下時の処理.
	/// </summary>
	public void LaterReview() {
		if (this.laterReviewCallback != null) {
			this.laterReviewCallback ();
		}
	}

	/// <summary>
	/// レビューを行わないボタン押下時の処理.
	/// </summary>
	public void NoReview() {
		if (this.noReviewCallback != null) {
			this.noReviewCallback ();
		}
	}

	#region MonoBehaviour

	void Start () {

	}

	void Update () {

	}

	#endregion

	/// <summary>
	/// Both labels must be assigned in the inspector before title or message is set, because the
	/// setters write to them directly.
	/// </summary>
	[SerializeField]
	private UILabel uiTitleLabel;

	[SerializeField]
	private UILabel uiMessageLabel;
}

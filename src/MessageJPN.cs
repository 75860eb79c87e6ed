/// <summary>
/// Holds the game's Japanese user-facing text as compile-time string constants. The groups cover
/// popup titles, button captions, popup bodies, punctuation and unit fragments, loading tips,
/// purchase results, extra-episode prompts, ranking errors, download and quit dialogs, and account
/// registration and linking messages. Nothing here runs: other code reads the fields by name, and
/// entries with {0}/{1} slots follow composite-format syntax, so the slots are replaced and
/// everything else is kept as written. Bodies carry their own \n breaks and bracketed hex colour
/// tags closed by [-]. Because the fields are const, each reading assembly gets a copy of the value
/// at build time, so an edit takes effect only after those assemblies are rebuilt.
/// </summary>
public static class MessageJPN
{
	/**
	 * ポップアップ
	 */
	public const string tNotice					= "お知らせ";
	/// <summary>
	/// Most names start with a prefix that marks their use: t for popup titles, b for button
	/// captions, m for message bodies and p for short fragments. The class does not enforce these
	/// prefixes, and a few fields break them; mReviewYes, for example, is a button caption.
	/// </summary>
	public const string tWarning				= "注意";
	public const string tError					= "エラー";
	public const string tInnerError				= "内部エラー発生";
	public const string tOpenBonusFunction		= "ボーナス機能解放";
	public const string tOutObCrystal			= "クリスタルが足りません";
	public const string tHandovering			= "引き継ぎ中";
	public const string tHandover				= "データ引き継ぎ";

	/// <summary>
	/// The [FFA100]★[-] wrapper also frames tPresentA, tOpenedEpisodeTopMenu and
	/// tAddEpisodeTopMenu. Each opening hex tag is paired with a [-], so the tag marks only the
	/// star it surrounds and not the words between.
	/// </summary>
	public const string tInvitePremium			= "[FFA100]★[-] プレミアムピクチャー [FFA100]★[-]";

	public const string tBuyOneWing				= "反映されていないアイテム";
	public const string tInviteComp				= "招待コード受付完了";
	public const string tPresentComp			= "プレゼントコード受付完了";
	public const string tCheck					= "[FFB400]！[-] 確認 [FFB400]！";
	public const string tFlowJump				= "〜フローチャートジャンプ〜";
	public const string tEPJump					= "〜エピソードリンク　ジャンプ〜";
	/// <summary>
	/// tGameExit and bEND hold the same text but are separate fields, so changing one leaves the
	/// other as it is.
	/// </summary>
	public const string tGameExit				= "終了";
	//ボタン
	public const string bOK						= "ＯＫ";
	/// <summary>
	/// The buttons here use full-width ＯＫ, while mDL_FinishButton and mEX_LoadTextFailureButton use
	/// half-width OK. The same caption can therefore appear at two widths.
	/// </summary>
	public const string bYES					= "はい";
	public const string bNO						= "いいえ";
	public const string bEND					= "終了";
	public const string bRETURN					= "戻る";
	public const string bRELEASE				= "解除";
	public const string bCLOSE					= "閉じる";
	public const string bDeside					= "決定";
	public const string bCancel					= "キャンセル";
	public const string bGoShop					= "ショップ";
	public const string bBuy					= "購入";
	public const string bGet					= "受け取る";
	public const string bResend					= "再送信";
	public const string bGoToTitle				= "タイトルへ";

	/// <summary>
	/// メッセージ
	/// </summary>
	public const string mNetworkConnectionError	 = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
	/// <summary>
	/// Line breaks in the bodies are placed by hand with \n rather than left to wrapping;
	/// mNewVersionExist, for example, shows as four lines. New wording has to be broken the same
	/// way to keep a similar layout.
	/// </summary>
	public const string mNewVersionExist		 = "新しいバージョンの\nアプリがあります\nアプリをバージョンアップ\nしてください。";
	public const string mNewDataExist			 = "新しいバージョンのデータがあります\nデータをダウンロードします。";
	public const string mNowMaintenance			 = "ただいま\nサーバーメンテナンス中\nです。\nしばらくお待ちください。";
	public const string mSaveDataError			 = "セーブデータに不一致が\n発生しました。\n\n少し前の正しい状態に戻しました。";
	/// <summary>
	/// This body has no \n at all, unlike its neighbours, so its line layout depends entirely on
	/// the width of whatever label shows it.
	/// </summary>
	public const string mFullCapacityError       = "端末の容量が一杯のためデータを保存できません。空き容量を確認の上もう一度お試し下さい。";
	public const string mSaveDataBrokenError	 = "ゲームデータの送信に\n失敗しました\n\n一度タイトルに戻ります。";
	public const string mGameExit				 = "ゲーム終了時の処理を行うため\nメインメニューに戻ります。\n\n＊メインメニューに戻ってから\nアプリを終了してください。";
	public const string mMemberExistCheckError	 = "メンバー情報の取得に\n失敗しました\nタイトル画面へ戻ります\n\n通信が安定した状態にして\nもう一度お試しください";
	public const string mNowMaintenanceInfoButton= "詳細はこちら";
	public const string mChargedWing			 = "今日の分の羽根が補充されました。";
	public const string mGoCheckNews			 = "１日が経過しました\n\n羽根の補充確認のため、\n一度タイトル画面に戻ります";
	public const string mHandOvering			 = "下記コードを引き継ぐ端末に\n入力し、その端末でゲームを\n再開してください";
	public const string mHandOverd				 = "データは引き継がれました\nこの後は新規プレイと\nなります。";
	public const string mHandOverComplete		 = "データの引き継ぎが\n完了しました。";
	public const string mInvalidHondOverCode	 = "引き継ぎコードが間違っています。\nもう一度ご確認をお願いします。";
	public const string mDefaultHandOverCode	 = "引き継ぎコードを入れてください。";
	public const string mHandOverCanceled		 = "データ引き継ぎを\n中止しました。";
	public const string mDefaultInviteCode		 = "招待コードを入れてください。";
	public const string mInvalidInviteCode		 = "招待コードが間違っています。\nもう一度ご確認をお願いします。";
	public const string mInviteFailed			 = "招待コードの登録に\n失敗しました。";
	public const string mEachInviteError		 = "この招待コードは\n使用できません。";
	/// <summary>
	/// mInvitationComplete and mSuccessPresentCode differ only in their first phrase, which names
	/// the kind of code entered. The remaining lines are identical.
	/// </summary>
	public const string mInvitationComplete		 = "招待コードの入力\nありがとうございました！\n\nプレゼントアイテムを追加\nしましたのでご利用下さい。";
	public const string mAlreadyInvited			 = "すでに招待済みです。";
	public const string mDefaultPresentCode		 = "プレゼントコードを\n入れてください。";
	public const string mInvalidPresentCode		 = "プレゼントコードが\n間違っているようです。\nよく確認してみましょう。";
	public const string mInvalidCampaign		 = "このキャンペーンは無効です。";
	public const string mLimitOutCampaign		 = "キャンペーンの期限が\n切れています。";
	public const string mAlreadyGotPresent		 = "このプレゼントは\n受け取り済みです。";
	public const string mSuccessPresentCode		 = "プレゼントコードの入力\nありがとうございました！\n\nプレゼントアイテムを追加\nしましたのでご利用下さい。";
	/// <summary>
	/// These two review strings act as button captions, despite the m prefix.
	/// </summary>
	public const string mReviewYes               = "レビューする";
	public const string mReviewNo                = "後でする";
	public const string mFirstReviewTitle        = "ドロシーたちの旅はまだまだ続く…";
	public const string mFirstReviewText         = "ナイトメアプロジェクト「オズの国の歩き方」、お楽しみいただけていますか？\n\nよろしければ、ぜひ、ここまでのレビューをお願いします！";
	public const string mClearReviewTitle        = "THANK YOU FOR PLAYING!!";
	public const string mClearReviewText         = "ナイトメアプロジェクト「オズの国の歩き方」は、お楽しみいただけたでしょうか？\n\nよろしければ、ぜひ、クリア後のレビューをお寄せください！";
	public const string mNotFoundItem            = "アイテムが見つかりません。";
	public const string mShopItemSetError        = "アイテム情報取得に失敗しました\n一度トップメニューに戻ります";
	public const string mInvalidError            = "想定外のエラーが\n発生しています。";
	public const string mGotoTitle               = "一度タイトル画面へお戻り下さい。";
	public const string mDestroyingAutoSave      = "このままニューゲームを\n始めますとオートセーブの\n内容が消えてしまいますが、\nよろしいですか？";
	public const string mBuyOneWing				 = "ゲームに反映されていない購入済みのアイテムがありました。\n正しく反映されましたので、一度メインメニューでご確認下さい。";

	//記号
	public const string pMaruKakkoHiraku		= "（";
	/// <summary>
	/// The bracket and comparison symbols are the full-width forms, such as （ instead of (. They
	/// keep the same character width as the surrounding Japanese text when concatenated.
	/// </summary>
	public const string pMaruKakkoTojiru		= "）";
	public const string pLessThan				= "＜";
	public const string pGreaterThan			= "＞";
	public const string pKagiKakkoHiraku		= "「";
	public const string pKagiKakkoTojiru		= "」";

	//単位
	public const string pDayUnit				= "日";
	/// <summary>
	/// Unit words are bare suffixes with no number or space. A caller appends them to a count, so
	/// "3" + pDayUnit gives 3日.
	/// </summary>
	public const string pHourUnit				= "時";
	public const string pMinuteUnit				= "分";
	public const string pSecondUnit				= "秒";
	/// <summary>
	/// pDuring turns a time unit into a duration: "2" + pHourUnit + pDuring reads 2時間, whereas "2"
	/// + pHourUnit alone reads as a clock hour.
	/// </summary>
	public const string pDuring					= "間";
	/// <summary>
	/// Counters depend on the item: wings take 枚 and crystals take 個. Pairing pWingUnit with a
	/// crystal count produces a wrong counter word.
	/// </summary>
	public const string pWingUnit				= "枚";
	public const string pCrystalUnit			= "個";
	public const string pHumanUnit				= "人";
	//章ジャンプ
	public const string pChapter				= "章";
	public const string pWing					= "羽根";
	public const string pGoldWing				= "金の羽根";
	public const string pFreeWing				= "不死鳥の羽根";
	public const string pCrystal				= "クリスタル";
	/// <summary>
	/// The slot labels use full-width digits １ to ５. There are exactly five fixed labels, so a
	/// sixth slot would need another field.
	/// </summary>
	public const string pSaveSlot1				= "セーブスロット１";
	public const string pSaveSlot2				= "セーブスロット２";
	public const string pSaveSlot3				= "セーブスロット３";
	public const string pSaveSlot4				= "セーブスロット４";
	public const string pSaveSlot5				= "セーブスロット５";
	public const string pBackLog				= "バックログ";
	public const string pChapterJump			= "章ジャンプ";
	/// <summary>
	/// pLeftArrow2 holds the same ⇒ character that the purchase messages embed between the old and
	/// new counts.
	/// </summary>
	public const string pLeftArrow2				= "⇒";
	public const string pThreeDots				= "…";
	/// <summary>
	/// pSpace is the full-width ideographic space (U+3000), not an ASCII space, so it takes one
	/// full-width cell.
	/// </summary>
	public const string pSpace					= "　";
	/// <summary>
	/// pDAI prefixes an ordinal and pChapter closes it, so pDAI + "3" + pChapter gives 第3章.
	/// mAE_JumpChapter builds the same shape through its {0} slot.
	/// </summary>
	public const string pDAI					= "第";


	//feeling画面
	public const string FriendInviteLineMessage = "「歪みの国のアリス」のスタッフが送る最新作★「オズの魔法使い」をベースにした、笑って泣けるテキストファンタジー！招待を受けて始めると豪華な特典も！このコードを入れて始めてね♪{0}ダウンロードはこちらから {1}";
	/// <summary>
	/// The two invite-share strings are identical. {0} follows the sentence that asks the reader to
	/// enter a code, and {1} follows the download label. Neither has a \n, so the slots alone
	/// decide where the inserted values appear.
	/// </summary>
	public const string FriendInviteTwitterMessage = "「歪みの国のアリス」のスタッフが送る最新作★「オズの魔法使い」をベースにした、笑って泣けるテキストファンタジー！招待を受けて始めると豪華な特典も！このコードを入れて始めてね♪{0}ダウンロードはこちらから {1}";
	/// <summary>
	/// pGameIs ends with a topic particle, so it only reads correctly when more text follows it.
	/// </summary>
	public const string pGameIs = "ゲームは";
	/// <summary>
	///　バック？ログ？機能解放
	/// </summary>
	public const string mOpenBonusFunction		= "クリスタルを使用して\nこの機能を解放します\nよろしいですか？";
	/// <summary>
	/// These labels end in a full-width colon and have no slot. The count is appended after them
	/// rather than formatted in; for example, mCrystalNeedNum + "5" shows the label followed by 5.
	/// </summary>
	public const string mCrystalNeedNum			= "必要クリスタル数：";
	public const string mCrystalHaveNum			= "所有クリスタル数：";
	public const string mNotEnoughCrystal		= "機能解放に必要な数の\nクリスタルを持っていません";
	public const string mBuyItemNotice			= "物語終盤の為、この購入により\n金の羽根が余ってしまう\n可能性があります。\n\n十分にご注意ください！";

	//ローディングテキスト
	public const string mNowLoadingCommentA00	= "羽根は午前4時に回復します\n朝がくるのをお待ち下さい…";
	/// <summary>
	/// The loading tips run from A00 to A17, plus one B00, as separate fields. This class holds no
	/// collection of them, so code that chooses a tip must refer to each field by name.
	/// </summary>
	public const string mNowLoadingCommentA01	= "【招待】で羽根やクリスタルをプレゼント。\nトップメニューのinviteからどうぞ。";
	public const string mNowLoadingCommentA02	= "【バックログ(読み戻し)】はクリスタルで解放できます。うっかり読み飛ばすあなたに";
	public const string mNowLoadingCommentA03	= "【Chapter(章ジャンプ)】はクリスタルで解放できます。縦横無尽に飛び回りたいあなたに。";
	public const string mNowLoadingCommentA04	= "【任意セーブ】はクリスタルで解放できます。\n好きなところで立ち止まりたいあなたに。";
	public const string mNowLoadingCommentA05	= "クリスタルや羽根はショップで購入できます。\nいつでもお立ち寄りくださいませ。";
	public const string mNowLoadingCommentA06	= "毎日補充される羽根は４枚までしかためておけません。\n使い切るべし。";
	public const string mNowLoadingCommentA07	= "【不死鳥の羽根を購入】＆\n【招待】で、プレミアムピクチャープレゼント！\nプレミアムな粗品をどうぞ。";
	public const string mNowLoadingCommentA08	= "【不死鳥の羽根】購入で、お話が読み放題、機能も解放し放題！\nフリーダムをあなたに。";
	public const string mNowLoadingCommentA09	= "金の羽根はまとめて購入する方がお得です。\nでも、１枚ずつも買えます。";
	public const string mNowLoadingCommentA10	= "クリスタルを購入するなら、羽根とのセットがお得です。ご購入は計画的に。";
	public const string mNowLoadingCommentA11	= "羽根の消費確認はオフにすることもできます。\n確認なしならノーストレス！";
	public const string mNowLoadingCommentA12	= "音量はスマートフォン本体での変更をお願いします。多くの場合、ボタンは側面に。";
	/// <summary>
	/// A run of full-width spaces indents the signature line. Trimming or collapsing those spaces
	/// moves the signature to the left edge.
	/// </summary>
	public const string mNowLoadingCommentA13	= "持っていたらよかったと思うもの……塩、胡椒、歩数計。\n\n　　　　　　　byドロシー";
	public const string mNowLoadingCommentA14	= "ご迷惑をおかけしております\nただいま、絶賛ロード中です";
	public const string mNowLoadingCommentA15	= "この画面を見ずに終わるひともいるわけで、つまり、これは小さな奇跡。\n…いいことあるかも。";
	public const string mNowLoadingCommentA16	= "ようこそ、オズの国へ！\n黄色い煉瓦道はまだまだ続きます…。";
	public const string mNowLoadingCommentA17	= "「ロード中だヨ。\n　もうちょっと待ってネー」\n\n　　　　　　　by　クロウ";
	public const string mNowLoadingCommentB00	= "【バックログ(読み戻し)】解放後…上にフリックで既読文章が確認できます。\n上に「さっ」です。";

	// オズの国の歩き方TIPS説明文
	public const string tClosedSaveSlot			= "セーブ・ロードを使用するには？";
	public const string tClosedBackLog			= "バックログ（読み戻し）とは？";
	public const string tClosedJapterJump		= "章ジャンプとは？";
	/// <summary>
	/// Each W/G pair has the same wording with different colour tags. W uses [321400] for body text
	/// and [0000ff] for the highlight; G uses [ffffff] and [00ffff]. Both keep [ff0000] for the
	/// room name, so an edit made to one member of a pair must be repeated in the other.
	/// </summary>
	public const string mClosedSaveSlotW		= "[321400]セーブ・ロード機能とは\n\n好きなシーンをセーブすると\n\n[0000ff]何度も同じ場所から\n\n読み返す事ができます。\n\n[321400]この機能を使用するには\n\n[ff0000]クリスタルルーム[321400]にて\n\n[ff0000]解放する必要があります。";
	public const string mClosedSaveSlotG		= "[ffffff]セーブ・ロード機能とは\n\n好きなシーンをセーブすると\n\n[00ffff]何度も同じ場所から\n\n読み返す事ができます。\n\n[ffffff]この機能を使用するには\n\n[ff0000]クリスタルルーム[ffffff]にて\n\n[ff0000]解放する必要があります。";
	public const string mClosedBackLogW			= "[321400]バックログ機能とは\n\n直前まで読んでいたお話を\n\n[0000ff]再度読み返すことができます。\n\n[321400]この機能を使用するには\n\n[ff0000]クリスタルルーム[321400]にて\n\n[ff0000]解放する必要があります。";
	public const string mClosedBackLogG			= "[ffffff]バックログ機能とは\n\n直前まで読んでいたお話を\n\n[00ffff]再度読み返すことができます。\n\n[ffffff]この機能を使用するには\n\n[ff0000]クリスタルルーム[ffffff]にて\n\n[ff0000]解放する必要があります。";
	/// <summary>
	/// The chapter-jump bodies place three \n before the usage sentence, one more than the save and
	/// backlog bodies use.
	/// </summary>
	public const string mClosedJapterJumpW		= "[321400]章ジャンプ機能とは\n\n一度読んだチャプターごとに\n\n[0000ff]スキップする事ができます。\n\n\n[321400]この機能を使用するには\n\n[ff0000]クリスタルルーム[321400]にて\n\n[ff0000]解放する必要があります。";
	public const string mClosedJapterJumpG		= "[ffffff]章ジャンプ機能とは\n\n一度読んだチャプターごとに\n\n[00ffff]スキップする事ができます。\n\n\n[ffffff]この機能を使用するには\n\n[ff0000]クリスタルルーム[ffffff]にて\n\n[ff0000]解放する必要があります。";

	//購入成功メッセージ
	public const string mCompleteUsePocketWing		= "ポケットの羽根を使いました";
	public const string mCompleteUseBoughtWing		= "購入した羽根を使いました";
	/// <summary>
	/// Trailing full-width spaces pad the last line of this body and of the next one to the width
	/// of the lines above.
	/// </summary>
	public const string mHaveFreeWing				= "『不死鳥の羽根』\nを所有しています\n\n今後は金の羽根を消費せずに、\nストレスフリーでお楽しみいた\nだけます！　　　　　　　　　";
	/// <summary>
	/// [n] and [a] are literal text in these strings. Composite formatting treats only braces as
	/// slots, so these bracket tags pass through unchanged for later handling.
	/// </summary>
	public const string mBuySuccessMessage_Freewing = "[n]『不死鳥の羽根』のご購入\nありがとうございました！\n\n今後は金の羽根を消費せずに、\nストレスフリーで物語をお楽し\nみいただけます！　　　　　　";
	public const string mBuySuccessMessage_WingCrystal = "[n]ご購入ありがとうございました\n\nストックの羽根：{0}⇒[a]{1}\n[n]　クリスタル　：{2}⇒[a]{3}";
	public const string mBuySuccessMessage_Wing = "[n]ご購入ありがとうございました\n\nストックの羽根：{0}⇒[a]{1}";
	/// <summary>
	/// The crystal-only variant reuses slots {0} and {1}, so callers pass only the old and new
	/// crystal counts.
	/// </summary>
	public const string mBuySuccessMessage_Crystal = "[n]ご購入ありがとうございました\n\n[n]　クリスタル　：{0}⇒[a]{1}";

	//ネットワークプレミアム機能
	public const string mInvited				= "すでに受け取り済みです";
	public const string mInvitePremium			= "招待＆クチコミへのご協力ありがとうございました！\n\nこちらからプレミアムピクチャーをダウンロードできます！";
	public const string tPresentA				= "[FFA100]★[-] プレミアムピクチャーのお知らせ [FFA100]★[-]";

	public const string mPresentA				= "招待＆クチコミのプレゼント、プレミアムピクチャーは、もうダウンロードしていただけましたか？\n\nまだの方は画面上のプレゼントボタンからどうぞ！";

	//Shopタイムアウト用
	public const string mIndicatorTimeOuted		= "お待たせして申し訳ございません。\n\n処理が進行しないため、\nアプリを終了いたします。\n\n再度アプリを起動して下さい。";

	//羽根ストック記号
	public const string mGainedWing				= "ポケットの羽根が補充されました\n−−−−−−−−−−−−−−−−\n";

	//エピソードリンク機能のテロップ
	public const string tEpisodeLink            = "～ Episode LINK! ～";
	public const string mEpisodeSubTitle        = "[FF99D9]＜追加エピソード機能の解放＞[-]";
	/// <summary>
	/// These two split mEpisodeSubTitle's wrapper into halves. pre + title + post yields
	/// [FF99D9]＜title＞[-]. The colour tag opens in the first half and closes in the second, so both
	/// halves must be used together.
	/// </summary>
	public const string mPreEpisodeSubTitle     = "[FF99D9]＜";
	public const string mPostEpisodeSubTitle    = "＞[-]";
	/// <summary>
	/// The five-crystal cost appears as literal text here and in mLackEpisodeMessage and
	/// mEpisodeFuncOpen, not as a slot. A different cost would require editing all three strings by
	/// hand. mAE_AskOpenEpisode takes its count through {0} instead.
	/// </summary>
	public const string mOpenEpisodeMessage     = "追加エピソード機能を解放するには、クリスタルが[FFB000]＜５個＞[-]必要です。\n\n＊機能解放は全ての追加エピソードに対して有効です\n＊シナリオを読み進めるには、別途、羽根が必要になります\n\nクリスタルを使って、追加エピソード機能を解放しますか？";
	/// <summary>
	/// {0} receives the crystals the player holds; formatting with 3 shows ＜3＞個 inside the red tag
	/// pair.
	/// </summary>
	public const string mLackEpisodeMessage     = "必要クリスタルが足りません。\n\nこのエピソードを開くには、クリスタルが[FFB000]＜５個＞[-]必要です。\n\n現在お持ちのクリスタル：[FF0000]＜{0}＞個[-]";
	public const string mJumpToEpisodeMessage   = "追加エピソードへジャンプします。\nよろしいですか？\n\n[FF0000]※オートセーブデータは上書きされます[-]";
	public const string mFirstJumpToEpisodeMessage = "追加エピソードへジャンプします。\nよろしいですか？\n\n（２回目以降は、[E7B400]光っている文字をタッチ[-]するか、[E7B400]フローチャート[-]からジャンプすることでエピソードへ進めます）\n\n[FF0000]※オートセーブデータは上書きされます[-]";
	/// <summary>
	/// The amount spent is fixed at ５ in the text, and only the remaining count arrives through
	/// {0}.
	/// </summary>
	public const string mEpisodeFuncOpen        = "＜追加エピソード機能＞を\n解放しました\n\n使ったクリスタル：[FF0000]５[-]個\n残りクリスタル：[0000ff]{0}[-]個\n\n\nエピソードへ進みます";
	public const string mAE_NotOpenChapterJump  = "[321400]フローチャートによるシナリオジャンプを利用するには、[0000ff]クリスタルによる解放[321400]が必要です。\n\nクリスタルルームから[0000ff]シナリオジャンプ機能[321400]を解放してください。";
	/// <summary>
	/// {0} sits on its own line between the explanation and the red note, so the inserted text is
	/// shown apart from both.
	/// </summary>
	public const string mAE_NotReadChapter      = "[321400]シナリオ未読のため、現在このポイントへは直接ジャンプできません。\n{0}\n\n[ff0000]＊一度読めば、以降は直接ジャンプできるようになります。";
	/// <summary>
	/// Formatting with 3, 2 and a title gives 第3章-2:「title」, followed by the jump question and the
	/// autosave warning.
	/// </summary>
	public const string mAE_JumpChapter         = "[0000ff]第{0}章-{1}:「{2}」\n[321400]へジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。";
	public const string mAE_JumpChapterAddEP    = "[0000ff]Episode:「{0}」\n[321400]へジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。";
	public const string mAE_NotReadAll          = "[321400]追加エピソードを読むには、本編のクリアが必要です。\n\nまずは本編をお楽しみください。";
	public const string mAE_NotReadParent       = "[321400]本編の[0000ff]リンク地点より数ページ前[321400]へジャンプします。\n\nリンク発生地点にきたら、メッセージに従ってエピソードへ進んでください。\n（初回のみポップアップが出ます）\n\nジャンプしますか？\n\n[ff0000]＊オートセーブデータは上書きされます";
	public const string mAE_NotOpenEpisodeJump  = "[321400]リストによるシナリオジャンプを利用するには、[0000ff]クリスタルによる開放[321400]が必要です\n\nクリスタルルームから[0000ff]シナリオジャンプ機能[321400]を開放して下さい。";
	public const string mAE_NotOpenEpisodeLink  = "[321400]追加エピソードを読むには、初回のみ、[FF0080]本編、または、フローチャートからエピソードに進む[-]必要があります。\n\n[0000FF]【金の雫マーク】[-]を頼りに、[0000FF]本編のチャプターリスト[-]から[0000FF]【フローチャート】[-]に入って、確認してみましょう！";
	/// <summary>
	/// {0} and {1} appear next to each other with only a colour tag between them; the value in {1}
	/// is shown inside ＜＞ in the highlight colour.
	/// </summary>
	public const string mAE_JumpEpisode         = "[321400]{0}[0000ff]＜{1}＞\n\n[321400]追加エピソードへジャンプします。\nよろしいですか？\n\n[ff0000]＊オートセーブデータは上書きされます。";
	public const string mAE_AskOpenEpisode      = "[321400]このエピソードを読むには、クリスタルが＜{0}＞個必要です。\n\nクリスタルを使って、追加エピソードを読みますか？";
	/// <summary>
	/// The body ends with two \n, so whatever is appended after it starts after a blank line.
	/// </summary>
	public const string mAE_OpenedTheEpisode    = "エピソードを解放しました。\n\n";
	public const string mNotEnoughCrystalForEpisode = "[321400]エピソード解放に必要な数のクリスタルを持っていません。";
	public const string tOpenedEpisodeTopMenu   = "[FFA100]★[-] 追加エピソードの準備が整いました [FFA100]★[-]";
	public const string mOpenedEpisodeTopMenu   = "[321400]ゲームクリア、ありがとうございます！\n\n[0000FF]追加エピソード[-]の準備が整いました。\n\nまずは、[FF0080]チャプターボタン[-]から[FF0080]フローチャート[-]へ入り、エピソードの追加された場所をチェック！";
	public const string tAddEpisodeTopMenu      = "[FFA100]★[-] 追加エピソードが追加されました [FFA100]★[-]";
	public const string mAddEpisodeTopMenu      = "[321400]新しいエピソードが追加されました！\n\n[FF0080]チャプターボタン[-]から[FF0080]フローチャート[-]へ入り、エピソードの追加された場所をチェック！\n\n＊追加エピソードを読むには、\n[0000FF]・本編クリア\n・追加エピソードの解放[-](クリスタル)\n[0000FF]・金の羽根[-]\nが必要です。";

	//草の根ランキング文言
	public const string tKusanoneFailed        = "エラー";
	public const string mKusanoneFailed        = "通信に失敗しました";
	public const string mKusanoneNicknameFailed= "ニックネームを入力してください";
	/// <summary>
	/// The nine-character nickname limit appears only in this message. Nothing in this class
	/// enforces it, so any check elsewhere has to agree with the number stated here.
	/// </summary>
	public const string mKusanoneNicknameOver  = "ニックネームは９文字までで入力してください";
	public const string mKusanoneNumFaile      = "人数を入力してください";
	public const string mKusanoneNumLimit      = "人数が最大人数をオーバーしています";
	public const string mKusanoneLimitToday    = "本日の投稿は完了しています";

	//利用規約/プライバシーポリシー
	public const string mTermsMessage		   = "ご同意いただけない場合、ゲームをプレイすることはできません！\n\n利用規約とプライバシーポリシーをご確認の上、ご同意くださいますようお願いいたします。";


	/// <summary>
	/// Each dialog below has its own title, body and, where needed, button field; the mDL and mEX
	/// groups each form one dialog.
	/// </summary>
	public const string mDL_ConfirmationTitle           = "データの復元";
	public const string mDL_ConfirmationBody            = "全てのゲームデータを\n再ダウンロードします。\nよろしいですか？\n\n＊再ダウンロードには\n時間がかかります。\n必要のないときには\nダウンロードしないでください。";
	public const string mDL_FinishTitle                 = "ダウンロード完了";
	public const string mDL_FinishBody                  = "ダウンロードが完了しました。";
	public const string mDL_FinishButton                = "OK";

	public const string mEX_LoadTextFailureTitle        = "エラー";
	public const string mEX_LoadTextFailureBody         = "ゲームデータに\n破損が見つかりました。\n\nゲームデータを\n再ダウンロードします。";
	public const string mEX_LoadTextFailureButton       = "OK";

	public const string mQuitApplicationConfirmTitle    = "終了確認";
	public const string mQuitApplicationConfirmBody     = "『オズの国の歩き方』を\n終了します。\n\nよろしいですか？";

	public const string mNeedNetworkConnectionTitle     = "ご案内";
    public const string mNeedNetworkConnection          = "インターネットへの接続が\n検出できませんでした。\n\nゲームデータのダウンロードには\nインターネットへの\n接続が必要になります。";

    //ふぇいたる系エラー
    public const string mFatalErrorOthers              = "致命的なエラーが発生しました";
    /// <summary>
    /// This body has no \n breaks, unlike mFatalErrorOthers's short single line; its wrapping
    /// depends on the label that shows it.
    /// </summary>
    public const string mFatalErrorDataPathNotFound   = "ファイルの保存に失敗しました。端末の電源を切って、再起動を行ってください。";

	// ナイトメアIDのエラーコード表示
	public const string popup_mailid_error_code_message = "{0}\n\n（エラーコード：{1}）";

	// 入力チェックのエラー
	public const string popup_mailid_handover_error_message_10 = "[321400]使用できない文字が含まれています。よくご確認のうえ再入力をしてください。";
	/// <summary>
	/// The 11 message tells the player that an ID must be registered before a data handover can
	/// proceed.
	/// </summary>
	public const string popup_mailid_handover_error_message_11 = "[321400]データの引き継ぎに[006BFF]【ナイトメアID】[-] が必要になりました。\n\n先に[FF0000]【ナイトメアID】の登録を行ってください。[-]";
	public const string popup_mailid_handover_error_message_20 = "[321400]パスワードが一致しません。\nよくご確認のうえ再入力をしてください。";
	/// <summary>
	/// The six-character password minimum is stated in the text only. Messages 25 to 27 repeat 21
	/// to 23 for the re-entered password field.
	/// </summary>
	public const string popup_mailid_handover_error_message_21 = "[321400]パスワードが短すぎます。\nパスワードは6文字以上としてください。";
	public const string popup_mailid_handover_error_message_22 = "[321400]パスワードに不正な文字が使われています。\nパスワードは半角英数記号としてください。";
	public const string popup_mailid_handover_error_message_23 = "[321400]パスワードには全角文字を使わないでください。";
	public const string popup_mailid_handover_error_message_24 = "[321400]新しいアドレスが現在のアドレスと同じです。\n変更後のアドレスを入力してください。";
	public const string popup_mailid_handover_error_message_25 = "[321400]パスワード（再入力）が短すぎます。\nパスワードは6文字以上としてください。";
	public const string popup_mailid_handover_error_message_26 = "[321400]パスワード（再入力）に不正な文字が使われています。\nパスワードは半角英数記号としてください。";
	public const string popup_mailid_handover_error_message_27 = "[321400]パスワード（再入力）には全角文字を使わないでください。";
	public const string popup_mailid_handover_error_message_30 = "[321400]ナイトメアIDが未入力です。\n再入力してください。";
	public const string popup_mailid_handover_error_message_31 = "[321400]パスワードが未入力です。\n再入力してください。";
	public const string popup_mailid_handover_error_message_32 = "[321400]パスワード（再入力）が未入力です。\n再入力してください。";
	public const string popup_mailid_handover_error_message_39 = "[321400]未入力の項目があります。\n再入力してください。";
	/// <summary>
	/// The handover code is described as nine half-width characters in xxxx-xxxx form, which is
	/// eight characters plus the hyphen.
	/// </summary>
	public const string popup_mailid_handover_error_message_41 = "[321400]引き継ぎコードが短すぎます。\n半角英数字9文字で入力してください。\n(xxxx-xxxx)";
	public const string popup_mailid_handover_error_message_42 = "[321400]引き継ぎコードには全角文字を使わないでください。";
	public const string popup_mailid_handover_error_message_43 = "[321400][FF0000] ナイトメアIDが違います。[-]\n\n登録済のナイトメアIDを入力してください。";

	public const string popup_mailid_oldhandover_error_5142 = "[321400]引き継ぎコードを発行した端末に、ナイトメアIDが登録されています。ナイトメアIDで引き継ぎを行ってください。";
	public const string popup_mailid_oldhandover_error_5143 = "[321400]ナイトメアIDが見つかりません。ナイトメアIDの確認をお願いします。\n\n未登録または変更申請中の方は、[FF0000]処理を完了させてから[-]引き継ぎをしてください。";

	// ナイトメアIDの登録
	public const string popup_mailid_regist_title = "ナイトメアIDの登録";
	public const string popup_mailid_regist_body_1 = "[321400]メールアドレスを\n[006BFF]【ナイトメアID】[-] [FF0000] として登録します。[-]";
	public const string popup_mailid_regist_body_2 = "[321400]登録するメールアドレス（受信可能なもの）とパスワードを入力してください。";
	public const string popup_mailid_regist_check_title = "登録内容の確認";
	/// <summary>
	/// {0} is shown alone on a line as the address about to receive the verification mail.
	/// </summary>
	public const string popup_mailid_regist_check_body = "[321400]登録するメールアドレス\n{0}\n\n登録には、メールでの認証が必要です。\n上記アドレスへメールを送ってもよろしいですか？";
	public const string popup_mailid_regist_finish_title = "ID登録申請";
	public const string popup_mailid_regist_finish_body = "[321400]IDの登録申請をしました";
	public const string popup_mailid_registered_error_title = "メールアドレスが存在します";
	public const string popup_mailid_registered_error_body = "[321400]入力されたアドレスはすでに登録されているため、登録する事ができません。";

	// ナイトメアIDの変更/パスワード再設定は共通
	public const string popup_mailid_no_regist_error_title = "メールアドレスが見つかりません";
	public const string popup_mailid_no_regist_error_body = "[321400]入力されたアドレスもしくはパスワードに不備があります。入力内容をご確認のうえ、もう一度申請をしてください。";
	public const string popup_mailid_no_regist_error_body2 = "[321400]入力されたアドレスは登録されていません。入力内容をご確認のうえ、もう一度申請をしてください。";
	/// <summary>
	/// The 24-hour wait applies to pending password changes here and to pending address changes in
	/// the next message.
	/// </summary>
	public const string popup_mailid_no_regist_error_pass = "[321400]入力されたアドレスはパスワード変更中です。\nパスワード変更を完了するか、パスワード変更申請から24時間経過後、もう一度申請をしてください。";
	public const string popup_mailid_no_regist_error_address= "[321400]入力されたアドレスはアドレス変更中です。\nアドレス変更を完了する、もしくはアドレス変更申請から24時間経過後、もう一度申請をしてください。";
	public const string popup_mailid_addchange_start_popup_title = "アドレス変更申請";
	/// <summary>
	/// {0} is the old address and {1} the new one; swapping the arguments shows them under the
	/// wrong labels.
	/// </summary>
	public const string popup_mailid_addchange_start_popup_body = "[321400]旧アドレス\n{0}\n\n新アドレス\n{1}\n\nアドレス変更にはメール認証が必要です。新アドレスへメールを送ってもよろしいですか？";
	public const string popup_mailid_passreset_finish_title = "パスワード再登録";
	public const string popup_mailid_passreset_start_popup_body = "[321400]登録アドレス\n{0}\n\nパスワード再登録にはメール認証が必要です。登録アドレスへメールを送ってもよろしいですか？";

	// メール系のポップアップ
	public const string popup_mailid_sendmail_title = "メールを送信しました";
	/// <summary>
	/// The red note states that registration is incomplete until the mailed link is confirmed.
	/// </summary>
	public const string popup_mailid_sendmail_regist_body = "[321400]メールを送信しました。\n届いたメールから、\nナイトメアIDの登録確認を行ってください\n\n[FF0000]※確認するまではナイトメアIDの登録は完了していませんので、ご注意ください[-]";
	public const string popup_mailid_sendmail_addchange_body = "[321400]メールを送信しました。\n届いたメールから、メールアドレスの変更を完了して下さい。\n\n[FF0000]※まだメールアドレスは変更されておりませんのでご注意下さい。[-]";
	public const string popup_mailid_sendmail_passreset_body = "[321400]メールを送信しました。\n届いたメールから、パスワードの変更を行って下さい。";
	public const string popup_mailid_sendmail_error_title = "メールの送信に失敗しました";
	public const string popup_mailid_sendmail_error_body = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";

	// メアドとナイトメアIDの紐づけ
	public const string popup_mailid_link_message_0 = "[321400]このスマホには[006BFF]ナイトメアID[-]が登録されています。\n\n[FF1B00]{0}[-]\n\n[006BFF]ナイトメアID[-]に『オズの国の歩き方』のデータを登録します。";
	public const string popup_mailid_link_message_A1 = "[321400]このスマホには[006BFF]ナイトメアID[-]が登録されています。\n\n[FF1B00]{0}[-]\n\n以前のスマホからゲームデータを引っ越して持ってきますか？";
	public const string popup_mailid_link_message_A2 = "[321400]ナイトメアIDに登録してある、[006BFF]別のスマホの[-][FF0000]『オズの国の歩き方』[-]のデータ（進行状況や課金情報など）を消して[006BFF]新規として[-]はじめます。\n\n以前の[006BFF]別のスマホ[-]にある[FF0000]『オズの国の歩き方』[-]のデータは削除され引き継ぎで持ってくることができなくなりますが、よろしいですか？";
	public const string popup_mailid_link_message_C = "[321400]登録されていた[006BFF]ナイトメアID[-]は、別のスマホの[FF0000]『オズの国の歩き方』[-]へ引き継ぎされました。\n\nこのスマホの[FF0000]『オズの国の歩き方』[-]が登録されている[006BFF]ナイトメアID[-]はありません。\n\nもう一度新しい[006BFF]ナイトメアID[-]の登録をしてくださいね。";
	public const string popup_mailid_link_message_D1 = "[321400]このスマホに[006BFF]ナイトメアID[-]が登録されました。";
	public const string popup_mailid_link_message_D2 = "[321400][006BFF]ナイトメアID[-] にはすでに[FF0000]『オズの国の歩き方』[-]のデータ（進行状況や課金情報）が登録されています。\nどうしますか？";
	public const string popup_mailid_link_message_D3 = "[321400]このスマホへ、[006BFF]ナイトメアID[-]に登録されているデータを引越しします。\n[FF0000]（このスマホのデータは消えます）[-]";
	public const string popup_mailid_link_message_D4 = "[321400][006BFF]ナイトメアID[-]に登録されているデータを消して、このスマホのデータを登録します。";
	public const string popup_mailid_link_message_F = "[321400]このスマホには下記の[006BFF]ナイトメアID[-]が上書きで登録されています。\n\n[FF1B00]{0}[-]\n\nこのスマホの[FF0000]『オズの国の歩き方』[-]のデータは、別のナイトメアＩＤに紐付けされていますので、上記のナイトメアIDのデータに紐付けし直します。";
	public const string popup_mailid_link_finish_title = "登録しました";
	/// <summary>
	/// {0} appears inside parentheses directly after the ID label, so the inserted value is best
	/// kept without surrounding brackets of its own.
	/// </summary>
	public const string popup_mailid_link_finish_body = "[321400]このスマホのゲームデータを、ナイトメアID({0})に登録しました。";
	public const string popup_mailid_link_error_title = "登録に失敗しました";
	public const string popup_mailid_link_error_body = "[321400]通信状態の良い場所でもう一度操作をしてください。";
}

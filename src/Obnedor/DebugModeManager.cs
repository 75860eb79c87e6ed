/*
 * Runs a hidden test screen with several jobs: it shows device IDs, account flags and server URLs,
 * edits the player's crystal, stock-wing and free-pass values through a debug_status request,
 * jumps to any scenario file, and drives the mail-ID account flows. OnAwake groups the fixed
 * scenario paths into a chapter-to-scenarios dictionary. Start then reads the free-pass state and
 * fills every label and both popup lists through SetUserInfo. Each account flow opens an input
 * popup with this gameObject as callback target, sends one server request under an Indicator, then
 * opens a result popup whose buttons go to Title, reopen the form prefilled, or restart the same
 * coroutine. SendAccountExistCheck is the hub: MailIDLinksetCheck turns its reply flags into a
 * popup type, and that type picks the next linkset or handover popup. Successful handovers
 * overwrite local save data with the server's and set the link flags in systemSaveData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;

using Obnedor.MobaFrameworkUnity;

namespace Obnedor
{
    /// <summary>
    /// Relies on members inherited from SceneBase, namely dataManager, SceneChange and the FadeIn
    /// coroutine. SetUserInfo reads scenarioList, so OnAwake must have filled it before Start calls
    /// SetUserInfo.
    /// </summary>
    public class DebugModeManager : SceneBase
    {
        /// <summary>
        /// Printed as the "debug ver" line of InfoText. Unity serializes a public field, so its
        /// value comes from the scene or prefab, not from code here.
        /// </summary>
        public string debugVer;

        // 接続情報
        [SerializeField] UILabel InfoText;

        // ポケットフェザー
        [SerializeField] private UILabel pocketWing;

        //-------------------------------
        // ステータス
        //-------------------------------
        /// <summary>ステータス_フリーパス</summary>
        private bool isFreepath;
        /// <summary>ステータス_ストック羽</summary>
        [SerializeField] private UILabel StockWingNum;
        /// <summary>ステータス_クリスタル</summary>
        [SerializeField] private UILabel CrystalNum;
        /// <summary>ステータス_フリーパステキスト</summary>
        [SerializeField] private UILabel FreeWingText;

        //-------------------------------
        // チャプタージャンプ
        //-------------------------------
        /// <summary>ヒント_コンボ:チャプター</summary>
        [SerializeField] private UIPopupList ChapterPopupList;
        /// <summary>ヒント_コンボ:シナリオ</summary>
        [SerializeField] private UIPopupList ScenarioPopupList;
        /// <summary>シナリオファイルリスト</summary>
        private Dictionary<string, List<string>> scenarioList;

        //-------------------------------
        // ナイトメアID
        //-------------------------------
        [SerializeField] private UILabel NmpidCode;
        /// <summary>
        /// Together with NmpidCode and PassorNewNmpid, this label is read as raw text.
        /// SendAccountAddChange sends the three as old ID, old password and new ID.
        /// OnClickNmpidHandoverMailregist sends NmpidCode and this one as ID and password. Whatever
        /// is typed there is sent as it stands.
        /// </summary>
        [SerializeField] private UILabel NmpidPassCode;
        /// <summary>
        /// Only SendAccountAddChange reads this label, as new_mail_id.
        /// </summary>
        [SerializeField] private UILabel PassorNewNmpid;

        //-------------------------------
        // フラグ情報
        //-------------------------------
        [SerializeField] private UILabel InfoText_flg1;
        /// <summary>
        /// InfoText_flg1 to flg5 show the four nmpid flags and the termsCheck pref. SetUserInfo
        /// fills them only off desktop platforms. Each Change*Flg method rewrites just its own
        /// label after flipping its value.
        /// </summary>
        [SerializeField] private UILabel InfoText_flg2;
        [SerializeField] private UILabel InfoText_flg3;
        [SerializeField] private UILabel InfoText_flg4;
        [SerializeField] private UILabel InfoText_flg5;

        /// <summary>
        /// 全てのシナリオファイルリスト
        /// </summary>
        private string[] scenarioFileList = new[] {
 			"./cp1/cp1-101.txt",
			"./cp1/cp1-102-s-a.txt",
			"./cp1/cp1-102-s-a01.txt",
			"./cp1/cp1-102-s-a02.txt",
			"./cp1/cp1-102-s-b.txt",
			"./cp1/cp1-102-s-b01.txt",
			"./cp1/cp1-102-s-b02.txt",
			"./cp1/cp1-102-s-c.txt",
			"./cp1/cp1-102-s-c01.txt",
			"./cp1/cp1-102-s-c02.txt",
			"./cp1/cp1-102-s-d.txt",
			"./cp1/cp1-102-s-d01.txt",
			"./cp1/cp1-102-s-d02.txt",
			"./cp1/cp1-102-s.txt",
			"./cp1/cp1-102.txt",
			"./cp1/cp1-103.txt",
			"./cp1/cp1-104.txt",
			"./cp1/cp1-105.txt",
			"./cp1/cp1-106.txt",
			"./cp1/cp1-107.txt",
			"./cp1/cp1-108.txt",
			"./cp1/cp1-109.txt",
			"./cp1/cp1-109b.txt",
			"./cp1/cp1-109c.txt",
			"./cp1/cp1-110.txt",
			"./cp1/cp1-111.txt",
			"./cp1/cp1-201.txt",
			"./cp1/cp1-202.txt",
			"./cp1/cp1-203.txt",
			"./cp1/cp1-204.txt",
			"./cp1/cp1-205.txt",
			"./cp1/cp1-301.txt",
			"./cp1/cp1-302-s-a.txt",
			"./cp1/cp1-302-s-a01.txt",
			"./cp1/cp1-302-s-a02.txt",
			"./cp1/cp1-302-s-a03.txt",
			"./cp1/cp1-302-s-b.txt",
			"./cp1/cp1-302-s-b01.txt",
			"./cp1/cp1-302-s-b02.txt",
			"./cp1/cp1-302-s-c.txt",
			"./cp1/cp1-302-s-c01.txt",
			"./cp1/cp1-302-s-c02.txt",
			"./cp1/cp1-302-s-d.txt",
			"./cp1/cp1-302-s-d01.txt",
			"./cp1/cp1-302-s-d02.txt",
			"./cp1/cp1-302-s-d03.txt",
			"./cp1/cp1-302-s.txt",
			"./cp1/cp1-302.txt",
			"./cp1/cp1-303-s-a01.txt",
			"./cp1/cp1-303-s-b01.txt",
			"./cp1/cp1-303.txt",
			"./cp1/cp1-304.txt",
			"./cp1/cp1-305-s-a.txt",
			"./cp1/cp1-305-s-a01.txt",
			"./cp1/cp1-305-s-a02.txt",
			"./cp1/cp1-305-s-b.txt",
			"./cp1/cp1-305-s-b01.txt",
			"./cp1/cp1-305-s-b02.txt",
			"./cp1/cp1-305-s-c.txt",
			"./cp1/cp1-305-s-c01.txt",
			"./cp1/cp1-305-s-c02.txt",
			"./cp1/cp1-305-s-d.txt",
			"./cp1/cp1-305-s-d01.txt",
			"./cp1/cp1-305-s-d02.txt",
			"./cp1/cp1-305-s.txt",
			"./cp1/cp1-305.txt",
			"./cp1/cp1-306.txt",
			"./cp1/cp1-307.txt",
			"./cp1/cp1-308.txt",
			"./cp1/cp1-309.txt",
			"./cp1/cp1-310.txt",
			"./cp1/cp1-311a.txt",
			"./cp1/cp1-312.txt",
			"./cp1/cp1-401-s-a.txt",
			"./cp1/cp1-401-s-a01.txt",
			"./cp1/cp1-401-s-a02.txt",
			"./cp1/cp1-401-s-b01.txt",
			"./cp1/cp1-401-s-c.txt",
			"./cp1/cp1-401-s-c01.txt",
			"./cp1/cp1-401-s-c02.txt",
			"./cp1/cp1-401-s.txt",
			"./cp1/cp1-401.txt",
			"./cp1/cp1-402.txt",
			"./cp1/cp1-403.txt",
			"./cp1/cp1-404-s-a01.txt",
			"./cp1/cp1-404-s-b01.txt",
			"./cp1/cp1-404.txt",
			"./cp1/cp1-405.txt",
			"./cp1/cp1-406.txt",
			"./cp1/cp1-407-s-a01.txt",
			"./cp1/cp1-407-s-b01.txt",
			"./cp1/cp1-407.txt",
			"./cp1/cp1-408.txt",
			"./cp1/cp1-409.txt",
			"./cp1/cp1-410.txt",
			"./cp1/cp1-411.txt",
			"./cp1/cp1-411b.txt",
			"./cp1/cp1-411c.txt",
			"./cp1/cp1-412.txt",
			"./cp1/cp1-413.txt",
			"./cp1/cp1-414.txt",
			"./cp1/cp1-415.txt",
			"./cp1/cp1-416.txt",
			"./cp1/cp1-416b.txt",
			"./cp1/cp1-416c.txt",
			"./cp1/cp1-417.txt",
			"./cp1/cp1-418.txt",
			"./cp1/cp1-419.txt",
			"./cp1/cp1-419b.txt",
			"./cp1/cp1-419c.txt",
			"./cp1/cp1-420.txt",
			"./cp1/cp1-421.txt",
			"./cp1/cp1-501.txt",
			"./cp1/cp1-502.txt",
			"./cp1/cp1-503.txt",
			"./cp1/cp1-504.txt",
			"./cp1/cp1-505.txt",
			"./cp1/cp1-505b.txt",
			"./cp1/cp1-505c.txt",
			"./cp1/cp1-506.txt",
			"./cp1/cp1-507.txt",
			"./cp1/cp1-507b.txt",
			"./cp1/cp1-507c.txt",
			"./cp1/cp1-507d.txt",
			"./cp1/cp1-507e.txt",
			"./cp1/cp1-508.txt",
			"./cp10/cp10-101.txt",
			"./cp10/cp10-102.txt",
			"./cp10/cp10-103.txt",
			"./cp10/cp10-104.txt",
			"./cp10/cp10-105.txt",
			"./cp10/cp10-106.txt",
			"./cp11/cp11-101.txt",
			"./cp11/cp11-102.txt",
			"./cp12/cp12-101.txt",
			"./cp12/cp12-102.txt",
			"./cp12/cp12-103.txt",
			"./cp12/cp12-104.txt",
			"./cp13/cp13-101.txt",
			"./cp13/cp13-102.txt",
			"./cp13/cp13-103.txt",
			"./cp13/cp13-104.txt",
			"./cp14/cp14-101.txt",
			"./cp14/cp14-102.txt",
			"./cp15/cp15-101.txt",
			"./cp2/cp2-102.txt",
			"./cp2/cp2-103.txt",
			"./cp2/cp2-104.txt",
			"./cp2/cp2-105.txt",
			"./cp2/cp2-106.txt",
			"./cp2/cp2-107.txt",
			"./cp2/cp2-108.txt",
			"./cp2/cp2-108b.txt",
			"./cp2/cp2-108c.txt",
			"./cp2/cp2-109.txt",
			"./cp2/cp2-110.txt",
			"./cp2/cp2-111.txt",
			"./cp2/cp2-112.txt",
			"./cp2/cp2-113.txt",
			"./cp2/cp2-113b.txt",
			"./cp2/cp2-114.txt",
			"./cp2/cp2-115.txt",
			"./cp2/cp2-116.txt",
			"./cp2/cp2-117.txt",
			"./cp2/cp2-117b.txt",
			"./cp2/cp2-118.txt",
			"./cp2/cp2-119.txt",
			"./cp2/cp2-120.txt",
			"./cp2/cp2-121.txt",
			"./cp2/cp2-121b.txt",
			"./cp2/cp2-121c.txt",
			"./cp2/cp2-122.txt",
			"./cp2/cp2-201.txt",
			"./cp2/cp2-202.txt",
			"./cp2/cp2-203.txt",
			"./cp2/cp2-204a-s-a.txt",
			"./cp2/cp2-204a-s-a01.txt",
			"./cp2/cp2-204a-s-a02.txt",
			"./cp2/cp2-204a-s-b.txt",
			"./cp2/cp2-204a-s-b01.txt",
			"./cp2/cp2-204a-s-b02.txt",
			"./cp2/cp2-204a-s-c.txt",
			"./cp2/cp2-204a-s-c01.txt",
			"./cp2/cp2-204a-s-c02.txt",
			"./cp2/cp2-204a-s-d.txt",
			"./cp2/cp2-204a-s-d01.txt",
			"./cp2/cp2-204a-s-d02.txt",
			"./cp2/cp2-204a-s.txt",
			"./cp2/cp2-204a.txt",
			"./cp2/cp2-204b.txt",
			"./cp2/cp2-205.txt",
			"./cp2/cp2-206.txt",
			"./cp2/cp2-207.txt",
			"./cp2/cp2-208.txt",
			"./cp2/cp2-209.txt",
			"./cp2/cp2-209b.txt",
			"./cp2/cp2-209c.txt",
			"./cp2/cp2-210.txt",
			"./cp2/cp2-211.txt",
			"./cp2/cp2-212.txt",
			"./cp2/cp2-213.txt",
			"./cp2/cp2-214.txt",
			"./cp2/cp2-215.txt",
			"./cp2/cp2-216.txt",
			"./cp2/cp2-217.txt",
			"./cp2/cp2-217b.txt",
			"./cp2/cp2-218.txt",
			"./cp2/cp2-218b.txt",
			"./cp2/cp2-218c.txt",
			"./cp2/cp2-219.txt",
			"./cp2/cp2-219b.txt",
			"./cp2/cp2-219c.txt",
			"./cp2/cp2-220.txt",
			"./cp2/cp2-220b.txt",
			"./cp2/cp2-220c.txt",
			"./cp2/cp2-301.txt",
			"./cp2/cp2-301b.txt",
			"./cp2/cp2-302.txt",
			"./cp2/cp2-303.txt",
			"./cp2/cp2-304.txt",
			"./cp2/cp2-304b.txt",
			"./cp2/cp2-304c.txt",
			"./cp2/cp2-305.txt",
			"./cp2/cp2-306.txt",
			"./cp2/cp2-307.txt",
			"./cp2/cp2-307b.txt",
			"./cp2/cp2-307c.txt",
			"./cp2/cp2-307d.txt",
			"./cp2/cp2-308.txt",
			"./cp2/cp2-309.txt",
			"./cp2/cp2-310.txt",
			"./cp2/cp2-311.txt",
			"./cp2/cp2-312.txt",
			"./cp2/cp2-313.txt",
			"./cp2/cp2-314.txt",
			"./cp2/cp2-315.txt",
			"./cp2/cp2-315b.txt",
			"./cp2/cp2-316.txt",
			"./cp3/cp3-101.txt",
			"./cp3/cp3-101b.txt",
			"./cp3/cp3-101c.txt",
			"./cp3/cp3-101d.txt",
			"./cp3/cp3-102.txt",
			"./cp3/cp3-103.txt",
			"./cp3/cp3-104.txt",
			"./cp3/cp3-105.txt",
			"./cp3/cp3-106.txt",
			"./cp3/cp3-106b.txt",
			"./cp3/cp3-106c.txt",
			"./cp3/cp3-107-s-c-s.txt",
			"./cp3/cp3-107-s-crow01.txt",
			"./cp3/cp3-107-s-crow02.txt",
			"./cp3/cp3-107-s-j-s.txt",
			"./cp3/cp3-107-s-jack01.txt",
			"./cp3/cp3-107-s-jack02.txt",
			"./cp3/cp3-107-s-jack02b.txt",
			"./cp3/cp3-107-s-jack02c.txt",
			"./cp3/cp3-107-s-jack02d.txt",
			"./cp3/cp3-107-s-jack03.txt",
			"./cp3/cp3-107-s-l-s.txt",
			"./cp3/cp3-107-s-lion01.txt",
			"./cp3/cp3-107-s-lion02.txt",
			"./cp3/cp3-107-s-toto01.txt",
			"./cp3/cp3-107-s.txt",
			"./cp3/cp3-108.txt",
			"./cp3/cp3-109.txt",
			"./cp3/cp3-110.txt",
			"./cp4/cp4-101.txt",
			"./cp4/cp4-101b.txt",
			"./cp4/cp4-102-s-a.txt",
			"./cp4/cp4-102-s-b.txt",
			"./cp4/cp4-102-s-c.txt",
			"./cp4/cp4-102-s-crow01.txt",
			"./cp4/cp4-102-s-crow02.txt",
			"./cp4/cp4-102-s-d.txt",
			"./cp4/cp4-102-s-dorothy01.txt",
			"./cp4/cp4-102-s-dorothy02.txt",
			"./cp4/cp4-102-s-jack01.txt",
			"./cp4/cp4-102-s-jack02.txt",
			"./cp4/cp4-102-s-leon01.txt",
			"./cp4/cp4-102-s-leon02.txt",
			"./cp4/cp4-102-s.txt",
			"./cp4/cp4-102.txt",
			"./cp4/cp4-102b.txt",
			"./cp4/cp4-103.txt",
			"./cp4/cp4-104.txt",
			"./cp4/cp4-105.txt",
			"./cp4/cp4-106.txt",
			"./cp4/cp4-107.txt",
			"./cp4/cp4-108.txt",
			"./cp4/cp4-109.txt",
			"./cp4/cp4-109b.txt",
			"./cp4/cp4-110.txt",
			"./cp4/cp4-110b.txt",
			"./cp4/cp4-201.txt",
			"./cp4/cp4-201b.txt",
			"./cp4/cp4-202.txt",
			"./cp4/cp4-202b.txt",
			"./cp4/cp4-202c.txt",
			"./cp4/cp4-203.txt",
			"./cp4/cp4-203b.txt",
			"./cp4/cp4-204a-s-a.txt",
			"./cp4/cp4-204a-s-a01.txt",
			"./cp4/cp4-204a-s-a02.txt",
			"./cp4/cp4-204a-s-b.txt",
			"./cp4/cp4-204a-s-b01.txt",
			"./cp4/cp4-204a-s-b02.txt",
			"./cp4/cp4-204a-s-c.txt",
			"./cp4/cp4-204a-s-c01.txt",
			"./cp4/cp4-204a-s-c02.txt",
			"./cp4/cp4-204a-s-d.txt",
			"./cp4/cp4-204a-s-d01.txt",
			"./cp4/cp4-204a-s.txt",
			"./cp4/cp4-204a.txt",
			"./cp4/cp4-204b.txt",
			"./cp4/cp4-205.txt",
			"./cp4/cp4-205b.txt",
			"./cp4/cp4-206.txt",
			"./cp4/cp4-207.txt",
			"./cp4/cp4-207b.txt",
			"./cp4/cp4-208.txt",
			"./cp4/cp4-209.txt",
			"./cp4/cp4-209b.txt",
			"./cp4/cp4-210.txt",
			"./cp4/cp4-211.txt",
			"./cp4/cp4-211b.txt",
			"./cp4/cp4-211c.txt",
			"./cp4/cp4-212.txt",
			"./cp4/cp4-212b.txt",
			"./cp4/cp4-212c.txt",
			"./cp4/cp4-301.txt",
			"./cp4/cp4-301b.txt",
			"./cp4/cp4-301c.txt",
			"./cp4/cp4-302.txt",
			"./cp4/cp4-303.txt",
			"./cp4/cp4-304.txt",
			"./cp4/cp4-305.txt",
			"./cp4/cp4-305b.txt",
			"./cp4/cp4-305c.txt",
			"./cp4/cp4-305d.txt",
			"./cp4/cp4-306.txt",
			"./cp5/cp5-101.txt",
			"./cp5/cp5-102.txt",
			"./cp5/cp5-103.txt",
			"./cp5/cp5-104.txt",
			"./cp5/cp5-105.txt",
			"./cp5/cp5-106.txt",
			"./cp5/cp5-107.txt",
			"./cp5/cp5-108.txt",
			"./cp5/cp5-108b.txt",
			"./cp5/cp5-108c.txt",
			"./cp5/cp5-108d.txt",
			"./cp5/cp5-109.txt",
			"./cp5/cp5-110.txt",
			"./cp5/cp5-111.txt",
			"./cp5/cp5-112.txt",
			"./cp6/cp6-101.txt",
			"./cp6/cp6-102.txt",
			"./cp6/cp6-102b.txt",
			"./cp6/cp6-103.txt",
			"./cp6/cp6-104.txt",
			"./cp6/cp6-201-s-a.txt",
			"./cp6/cp6-201-s-b.txt",
			"./cp6/cp6-201-s-c.txt",
			"./cp6/cp6-201-s-d.txt",
			"./cp6/cp6-201-s.txt",
			"./cp6/cp6-201-sa01.txt",
			"./cp6/cp6-201-sa02.txt",
			"./cp6/cp6-201-sb01.txt",
			"./cp6/cp6-201-sb02.txt",
			"./cp6/cp6-201-sc01.txt",
			"./cp6/cp6-201-sc02.txt",
			"./cp6/cp6-201-sd00.txt",
			"./cp6/cp6-201-sd01a.txt",
			"./cp6/cp6-201-sd01b.txt",
			"./cp6/cp6-201-sd02-2.txt",
			"./cp6/cp6-201-sd02.txt",
			"./cp6/cp6-201.txt",
			"./cp6/cp6-201b.txt",
			"./cp6/cp6-201c.txt",
			"./cp6/cp6-202.txt",
			"./cp6/cp6-202b.txt",
			"./cp6/cp6-202c.txt",
			"./cp6/cp6-202d.txt",
			"./cp6/cp6-203.txt",
			"./cp6/cp6-204-c-carpet01.txt",
			"./cp6/cp6-204-c-carpet02.txt",
			"./cp6/cp6-204-c-couch01.txt",
			"./cp6/cp6-204-c-couch02.txt",
			"./cp6/cp6-204-c-room01.txt",
			"./cp6/cp6-204-c-room02.txt",
			"./cp6/cp6-204-c-stove01.txt",
			"./cp6/cp6-204-c-stove02.txt",
			"./cp6/cp6-204-c-toge01.txt",
			"./cp6/cp6-204-c-toge02.txt",
			"./cp6/cp6-204-s-a.txt",
			"./cp6/cp6-204-s-b.txt",
			"./cp6/cp6-204-s-c.txt",
			"./cp6/cp6-204-s-d.txt",
			"./cp6/cp6-204-s-e.txt",
			"./cp6/cp6-204-s.txt",
			"./cp6/cp6-204.txt",
			"./cp6/cp6-205-c-couch01.txt",
			"./cp6/cp6-205-c-couch02.txt",
			"./cp6/cp6-205-c-couch03.txt",
			"./cp6/cp6-205-c-door01.txt",
			"./cp6/cp6-205-c-door02.txt",
			"./cp6/cp6-205-c-sman01.txt",
			"./cp6/cp6-205-c-sman02.txt",
			"./cp6/cp6-205-c-sword01.txt",
			"./cp6/cp6-205-c-sword02.txt",
			"./cp6/cp6-205-s-a.txt",
			"./cp6/cp6-205-s-b.txt",
			"./cp6/cp6-205-s-c.txt",
			"./cp6/cp6-205-s-d.txt",
			"./cp6/cp6-205-s.txt",
			"./cp6/cp6-205.txt",
			"./cp6/cp6-206.txt",
			"./cp6/cp6-206b.txt",
			"./cp6/cp6-206c.txt",
			"./cp6/cp6-207-s-crow.txt",
			"./cp6/cp6-207-s-jack.txt",
			"./cp6/cp6-207-s-leon.txt",
			"./cp6/cp6-207-s-oz.txt",
			"./cp6/cp6-207.txt",
			"./cp6/cp6-208-s-crow.txt",
			"./cp6/cp6-208-s-jack.txt",
			"./cp6/cp6-208-s-leon.txt",
			"./cp6/cp6-208-s-oz.txt",
			"./cp6/cp6-208.txt",
			"./cp6/cp6-209-s-a.txt",
			"./cp6/cp6-209-s-a01.txt",
			"./cp6/cp6-209-s-a02.txt",
			"./cp6/cp6-209-s-b.txt",
			"./cp6/cp6-209-s-b01.txt",
			"./cp6/cp6-209-s-b02.txt",
			"./cp6/cp6-209-s-c01.txt",
			"./cp6/cp6-209-s.txt",
			"./cp6/cp6-209.txt",
			"./cp6/cp6-210.txt",
			"./cp6/cp6-211.txt",
			"./cp6/cp6-211b.txt",
			"./cp6/cp6-211c.txt",
			"./cp6/cp6-212.txt",
			"./cp6/cp6-212b.txt",
			"./cp6/cp6-212c.txt",
			"./cp6/cp6-213.txt",
			"./cp6/cp6-301.txt",
			"./cp6/cp6-302.txt",
			"./cp6/cp6-303.txt",
			"./cp6/cp6-304.txt",
			"./cp6/cp6-304b.txt",
			"./cp6/cp6-305.txt",
			"./cp6/cp6-306.txt",
			"./cp6/cp6-307.txt",
			"./cp6/cp6-308-s-a.txt",
			"./cp6/cp6-308-s-a01.txt",
			"./cp6/cp6-308-s-a02.txt",
			"./cp6/cp6-308-s-b.txt",
			"./cp6/cp6-308-s-b01.txt",
			"./cp6/cp6-308-s-b02.txt",
			"./cp6/cp6-308-s-c01.txt",
			"./cp6/cp6-308-s.txt",
			"./cp6/cp6-308.txt",
			"./cp6/cp6-308b.txt",
			"./cp6/cp6-309-s-a01.txt",
			"./cp6/cp6-309-s-b01.txt",
			"./cp6/cp6-309-s-c01.txt",
			"./cp6/cp6-309-s-d01.txt",
			"./cp6/cp6-309-s.txt",
			"./cp6/cp6-309.txt",
			"./cp6/cp6-310.txt",
			"./cp6/cp6-311.txt",
			"./cp6/cp6-311b.txt",
			"./cp6/cp6-311c.txt",
			"./cp6/cp6-312.txt",
			"./cp6/cp6-312b.txt",
			"./cp6/cp6-312c.txt",
			"./cp6/cp6-313.txt",
			"./cp6/cp6-313b.txt",
			"./cp6/cp6-313c.txt",
			"./cp7/cp7-101.txt",
			"./cp7/cp7-102.txt",
			"./cp7/cp7-103.txt",
			"./cp7/cp7-103b.txt",
			"./cp7/cp7-103c.txt",
			"./cp7/cp7-104.txt",
			"./cp7/cp7-105.txt",
			"./cp7/cp7-106.txt",
			"./cp7/cp7-107.txt",
			"./cp7/cp7-108.txt",
			"./cp7/cp7-109.txt",
			"./cp7/cp7-109b.txt",
			"./cp7/cp7-109c.txt",
			"./cp7/cp7-110.txt",
			"./cp7/cp7-111.txt",
			"./cp7/cp7-112.txt",
			"./cp7/cp7-112b.txt",
			"./cp7/cp7-113.txt",
			"./cp7/cp7-114.txt",
			"./cp7/cp7-115.txt",
			"./cp7/cp7-116-s-crow-s.txt",
			"./cp7/cp7-116-s-crow01.txt",
			"./cp7/cp7-116-s-crow02.txt",
			"./cp7/cp7-116-s-jack-s.txt",
			"./cp7/cp7-116-s-jack01.txt",
			"./cp7/cp7-116-s-jack02.txt",
			"./cp7/cp7-116-s-jack03.txt",
			"./cp7/cp7-116-s-leon-s.txt",
			"./cp7/cp7-116-s-leon01.txt",
			"./cp7/cp7-116-s-leon02.txt",
			"./cp7/cp7-116-s.txt",
			"./cp7/cp7-117.txt",
			"./cp7/cp7-117b.txt",
			"./cp7/cp7-117c.txt",
			"./cp8/cp8-101.txt",
			"./cp8/cp8-102.txt",
			"./cp8/cp8-103.txt",
			"./cp8/cp8-104.txt",
			"./cp8/cp8-105.txt",
			"./cp8/cp8-105b.txt",
			"./cp8/cp8-105c.txt",
			"./cp8/cp8-106.txt",
			"./cp8/cp8-107.txt",
			"./cp8/cp8-107b.txt",
			"./cp8/cp8-108.txt",
			"./cp8/cp8-109.txt",
			"./cp8/cp8-110.txt",
			"./cp8/cp8-110b.txt",
			"./cp8/cp8-110c.txt",
			"./cp8/cp8-111.txt",
			"./cp8/cp8-111credit.txt",
			"./cp9/cp9-101.txt",
        };

        /// <summary>
        /// Builds scenarioList from scenarioFileList, keyed by folder name. Trace:
        /// "./cp1/cp1-102-s-a.txt" loses "./", splits on '/' into ["cp1", "cp1-102-s-a.txt"], and
        /// becomes the entry "102-s-a" under key "cp1". Keys and per-key order follow the array
        /// order. Every key gets at least one entry, which OnChangeChapter and SetUserInfo rely on
        /// when they take items[0].
        /// </summary>
        protected override void OnAwake()
        {
            // A new dictionary every time OnAwake runs; every other method here only reads it.
            scenarioList = new Dictionary<string, List<string>>();
            foreach (string filepath in scenarioFileList) {
                // After "./" is removed, each path must contain exactly one '/'. With none,
                // splPath[1] does not exist and the line below throws. A deeper path would keep
                // only its first two segments.
                string[] splPath = filepath.Replace("./", "").Split(new char[] { '/' });
                // The first path of a chapter creates its list and later paths append to it, so a
                // duplicated path would appear twice in the scenario popup.
                if (!scenarioList.ContainsKey(splPath[0]) || scenarioList[splPath[0]] == null) {
                    scenarioList[splPath[0]] = new List<string>();
                }

                // Replace removes every occurrence of the chapter prefix and of ".txt", not only
                // the first one. The shown names contain each once, so "cp6-201-sd02-2.txt"
                // becomes "201-sd02-2".
                string scenario = splPath[1].Replace(".txt", "").Replace(splPath[0] + "-", "");
                scenarioList[splPath[0]].Add(scenario);
            }
        }

        // Use this for initialization
        private IEnumerator Start()
        {
            // isFreepath is copied from the server value before SetUserInfo, because SetUserInfo
            // shows isFreepath rather than reading limiterItems. Later toggles change only this
            // copy until OnClickStatusSubmit compares and sends it.
            isFreepath = dataManager.limiterItems.FreeWing;
            SetUserInfo();

            // フェードイン
            yield return StartCoroutine(FadeIn());
        }

        void Update()
        {
            // Rewrites the pocket-feather label every frame, so changes from UsePocketWing or from
            // server data show up without a call to SetUserInfo. The null check skips the update
            // when no label is assigned.
            if (pocketWing != null) {
                pocketWing.text = "Pocket Fether : " + dataManager.limiterItems.WingNum.ToString();
            }
        }

        public void Return()
        {
            // Goes straight to Title with an instant fade. Nothing on this screen is saved first.
            SceneChange("Title", FadeType.Now_Now);
        }

        /// <summary>
        /// Writes an auto-save position that points at the chosen scenario, then enters the game
        /// through one of three scenes. Trace: chapter "cp10" and scenario "105" give filepath
        /// "/cp10/cp10-105.txt", intchapter 10 and intnum 1.
        /// </summary>
        public void OnChapterJump()
        {
            string chapterStr = ChapterPopupList.value;
            string scenarioStr = ScenarioPopupList.value;
            // The leading '/' is the form SetUserInfo strips from autoSaveData.Filename. A jump
            // and the next visit to this screen therefore select the same chapter and scenario.
            string filepath = "/" + chapterStr + "/" + chapterStr + "-" + scenarioStr + ".txt";
            int intchapter = ObnedorTools.ToInt(chapterStr.Replace("cp", string.Empty));
            // Only the first character of the scenario is parsed. "311a" gives 3, and
            // "107-s-crow01" gives 1.
            int intnum = ObnedorTools.ToInt(scenarioStr.Substring(0, 1));
            // In .NET the '/' in a custom format string is the current culture's date separator,
            // so the stored text follows the device culture. new DateTime(Now.Ticks) holds the
            // same time as Now, with Kind Unspecified.
            string Datetime = new DateTime(DateTime.Now.Ticks).ToString("yyyy/MM/dd HH:mm");

            // The two middle arguments are fixed at 0 and an empty string. The existing Flags are
            // passed back unchanged, so story flags from the current save carry over into the
            // jumped scenario.
            dataManager.autoSaveData.setSavePosition(intchapter, intnum, 
                                                     filepath, 
                                                     0,
                                                     string.Empty,
                                                     Datetime, 
                                                     dataManager.autoSaveData.Flags);

            // The minimum-data-set check wins first and leads to GameMainWait. Otherwise DataDL is
            // chosen only when the root data requires the minimum set and autoSaveData.Chapter is
            // not downloaded yet. That chapter is read after setSavePosition has run.
            if (BackDL.haveMinimunDataSet()) {
                SceneChange("GameMainWait", FadeType.Now_Now);
            } else {
                if (dataManager.gameRootData.IsRequireMinimumSet()&& !BackDL.hasChapter(dataManager.autoSaveData.Chapter)) {
                    // Stored in nextSceneParam before SceneChange, so it is in place when DataDL
                    // starts.
                    dataManager.nextSceneParam["SceneFrom"] = "GameMain";
                    SceneChange("DataDL", FadeType.Now_Now);
                } else {
                    SceneChange("GameMain", FadeType.Now_Now);
                }
            }
        }

        /// <summary>
        /// Swaps the scenario list to the selected chapter and selects its first scenario. items[0]
        /// is safe because OnAwake never creates an empty list. For an unknown chapter key, the
        /// scenario list and value stay as they were, and the log line still prints.
        /// </summary>
        public void OnChangeChapter()
        {
            string chapterStr = ChapterPopupList.value;
            if (scenarioList.ContainsKey(chapterStr)) {
                ScenarioPopupList.items = scenarioList[chapterStr];
                ScenarioPopupList.value = ScenarioPopupList.items[0];
            }

            Debug.Log("set change chapter: " + chapterStr + "/" + ScenarioPopupList.value);
        }

        /// <summary>
        /// ユーザーデータを削除する
        /// </summary>
        public void DeleteUser()
        {
            // パラメータを削除する
            dataManager.DeleteParameters();

            // UUIDを削除
            MobaFramework.ResetUUID();

            //アプリ強制終了
            Application.Quit();
        }

        /// <summary>
        /// ユーザーデータ（DCパック）を削除する
        /// </summary>
        public void DeleteUserData()
        {
            // リソースバージョンなどをデリート
            ApplicationInfo.ResourceVersion = "0.0.0";
            // These version fields are set before any file is removed. If a delete throws part
            // way, the stored values are already reset.
            ApplicationInfo.ResourceFiles = "resource_files";
            ApplicationInfo.ResourceManagingSystemVersion = "0.0.0";

            // DCファイル削除
            string[] files = Directory.GetFiles(
            ScenarioEngine.ResourceManager.AssetBundleRootPath, "*", SearchOption.AllDirectories);
            // Every file under AssetBundleRootPath, in all subfolders, is deleted first, so each
            // folder is empty by the time Directory.Delete reaches it. A file that cannot be
            // deleted makes File.Delete throw, which stops the method before any folder is
            // removed.
            foreach (string file in files) {
                DeviceConsole.Log("DeleteFile : " + file);
                File.Delete(file);
            }

            // DCフォルダ削除
            string[] dirs = Directory.GetDirectories(
                ScenarioEngine.ResourceManager.AssetBundleRootPath, "*", SearchOption.AllDirectories);
            //サブディレクトリ分の深さでソートし直してサブディレクトリから削除
            Array.Sort(dirs, 
                delegate(string x,string y) 
                {
                    // Sorts the longest path first. A child path always contains its parent plus a
                    // separator, so it is longer: "root/a/b" is removed before "root/a". Each
                    // single-argument Directory.Delete then finds an empty folder. The root folder
                    // is not in the list and is kept.
                    return (y.Length - x.Length);
                }
            );

            foreach(string dir in dirs) {
                DeviceConsole.Log("DeleteDir : " + dir);
                // The single-argument Directory.Delete throws on a folder that still has content.
                // The file loop and the sort above are what keep every folder empty by this point.
                Directory.Delete(dir);
            }
        }

        /// <summary>
        /// ゲーム情報をラベルに流し込む
        /// </summary>
        public void SetUserInfo()
        {
            // 通信情報取得
            string debugInfo = string.Empty;
            string idInfo = string.Empty;
            string uuid = string.Empty;
            string suuid = "unknown";
            string nuudi = "unknown";

            // UUID情報取得
            if (Application.platform != RuntimePlatform.OSXPlayer &&
                Application.platform != RuntimePlatform.OSXEditor &&
                Application.platform != RuntimePlatform.WindowsPlayer &&
                Application.platform != RuntimePlatform.WindowsEditor) {
                // UUIDs are read only when the platform is none of the four OSX and Windows player
                // and editor targets. On those desktop targets UUID stays empty, and SUUID and
                // NUUID show "unknown".
                uuid = MobaFramework.GetUUID();
                suuid = MobaFramework.GetSharedUUID();

                FrameworkSettings frameworkSettings = FrameworkSettings.GetInstance();
                if (!frameworkSettings.Equals(String.Empty)) {
                    nuudi = MobaFramework.GetNmpidUUID();
                }
            }

            // データマネージャー情報取得
            idInfo = dataManager.systemSaveData.UserID + string.Empty;

            // ラベルにテキスト流し込み
            debugInfo += "member id:" + idInfo + "\n";
            // Every line of the info block ends with "\n", so the label gets one entry per row in
            // this fixed order, with InfoText replaced as a whole each time.
            debugInfo += "UUID:" + uuid + "\n";
            debugInfo += "SUUID:" + suuid + "\n";
            debugInfo += "NUUID:" + nuudi + "\n";
            debugInfo += "debug ver:" + debugVer + "\n";
            debugInfo += "server.php url: " + MFRequest.ServerPhpURL + "/server.php" + "\n";
            debugInfo += "Base url: " + MFRequest.BaseURL + "\n";
            InfoText.text = debugInfo;

            // These status labels double as input fields: OnClickStatusSubmit parses CrystalNum
            // and StockWingNum back from their text. Refreshing them here also discards any edits
            // that were not sent.
            if (StockWingNum != null) {
               StockWingNum.text = dataManager.limiterItems.StockWingNum + string.Empty;
            }

            if (CrystalNum != null) {
                CrystalNum.text = dataManager.limiterItems.CrystalNum + string.Empty;
            }

            // Shows isFreepath, the local toggle. SetUserInfo never reloads it from limiterItems;
            // only Start does.
            if (FreeWingText != null) {
                FreeWingText.text = isFreepath ? "フリーパス有" : "フリーパス無";
            }

            // Rebuilds both popup lists and selects the chapter and scenario of the current
            // auto-save. After a jump or a status submit, the selection follows
            // autoSaveData.Filename.
            if (ChapterPopupList != null) {
                // Keys come out in the dictionary's order, which follows scenarioFileList, so the
                // sort below is what puts them in chapter order.
                ChapterPopupList.items = new List<string>(scenarioList.Keys);
                ChapterPopupList.items.Sort(
                    delegate(string a, string b) {
                        // Sorts chapters by the number after the first two characters. "cp2" (2)
                        // comes before "cp10" (10), whereas plain string order would put "cp10"
                        // right after "cp1". Every key must carry a number from its third
                        // character on.
                        return ObnedorTools.ToInt(a.Substring(2)) - ObnedorTools.ToInt(b.Substring(2));
                    }
                );
                // Primes the scenario list with the first chapter's entries, which after the sort
                // are cp1's. The list is therefore never empty before the saved chapter is
                // applied.
                ScenarioPopupList.items = scenarioList[ChapterPopupList.items[0]];

                string keyFilename = dataManager.autoSaveData.Filename;
                // Filenames written by OnChapterJump start with '/'. Removing it puts the folder
                // at index 0 of the split. Trace: "/cp2/cp2-108b.txt" becomes ["cp2",
                // "cp2-108b.txt"] and then "108b".
                if (keyFilename.StartsWith("/")) {
                    keyFilename = keyFilename.Remove(0, 1);
                }

                // A filename with no '/' leaves tmpList with a single element, and the next line
                // then throws IndexOutOfRangeException.
                string[] tmpList = keyFilename.Split(new char[] { '/' });
                tmpList[1] = tmpList[1].Replace(".txt", "").Replace(tmpList[0] + "-", "");
                ChapterPopupList.value = tmpList[0];
                // The scenario is selected only if it is in ScenarioPopupList.items at this
                // moment. Otherwise ScenarioPopupList keeps the value it already had.
                if (ScenarioPopupList.items.Contains(tmpList[1])) {
                    ScenarioPopupList.value = tmpList[1];
                }                   
                // Logs the saved filename after the leading slash is removed, followed by the pair
                // actually selected, so a mismatch between them shows which step did not apply.
                Debug.Log("chapter file " + keyFilename);
                Debug.Log("set chapter: " + ChapterPopupList.value + "/" + ScenarioPopupList.value);
            }


            //クマッチデータ情報ボタン表示設定
            DataManager manager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = manager.systemSaveData;

            // The flag labels fall under the same desktop exclusion as the UUIDs. In the editor
            // and desktop players they keep whatever text the scene gives them.
            if (Application.platform != RuntimePlatform.OSXPlayer &&
                Application.platform != RuntimePlatform.OSXEditor &&
                Application.platform != RuntimePlatform.WindowsPlayer &&
                Application.platform != RuntimePlatform.WindowsEditor) {
                InfoText_flg1.text = "IsNmpIDFirstCheck：" + systemSaveData.IsNmpIDFirstCheck;
                InfoText_flg2.text = "IsNmpIDLinkDisp：" + systemSaveData.IsNmpIDLinkDisp;
                InfoText_flg3.text = "IsNmpIDRegist：" + systemSaveData.IsNmpIDRegist;
                InfoText_flg4.text = "IsNmpIDUnlink：" + systemSaveData.IsNmpIDUnlink;
                // A missing termsCheck key shows as 0 because of the default argument.
                InfoText_flg5.text = "termsCheck：" + PlayerPrefs.GetInt("termsCheck", 0);
            }
        }

        /// <summary>
        /// DataDL画面に遷移する
        /// </summary>
        public void ForceDataDL()
        {
            BackDL optio = CommonManager.GetInstance().GetOptionManager<BackDL>();
            // The download is started first and the scene changes right after, without waiting for
            // it.
            optio.StartDownload(Aspect.isOverFULLHDbyWidth(), true, 6);

            SceneChange("DataDL", FadeType.Now_Now);
        }

        #region - Button Procedure -

        /// <summary>
        /// ポケットフェザーを使用する
        /// </summary>
        public void UsePocketWing()
        {
            // With a count of zero nothing happens and nothing is shown, so UsePocketWing is only
            // reached while at least one feather remains.
            if (dataManager.limiterItems.WingNum > 0) {
                dataManager.UsePocketWing();
            }
        }

        public void UsePocketWingError()
        {
            // Queues a pocket_wing consumption directly, without the WingNum check that
            // UsePocketWing applies, so it also runs with a count of zero.
            dataManager.CreateQueue(ItemConsumeQueue.QueueType.pocket_wing);
        }

        public void Indicator_show()
        {
            Indicator.Show(20f);
        }

        /// <summary>
        /// ステータス:フリーパスのチェックが変わったら実行
        /// </summary>
        public void OnClickStatusFreepath()
        {
            // Flips only the local copy and its label. Nothing is sent until OnClickStatusSubmit
            // compares isFreepath with limiterItems.FreeWing.
            isFreepath = !isFreepath;
            FreeWingText.text = isFreepath ? "フリーパス有" : "フリーパス無";
        }
       
        /// <summary>
        /// ステータス決定ボタンを押したら実行
        /// </summary>
        /// <returns>The status submit.</returns>
        public IEnumerator OnClickStatusSubmit()
        {
            // The query holds only the fields that differ from dataManager.limiterItems. Trace:
            // labels "500" and "3", stored crystal 300 and stock 3, and the free pass toggled on
            // from off give "&crystal=500&freepath=1". Stock is left out.
            string param = string.Empty;

            // Values come from the label text through the ToInt helper, so the text in those
            // labels is what gets compared and sent.
            int crystal_num = ObnedorTools.ToInt(CrystalNum.text);
            int stock_num = ObnedorTools.ToInt(StockWingNum.text);

            if (dataManager.limiterItems.CrystalNum != crystal_num) {
                param += string.Format("&crystal={0}", crystal_num);
            }

            if (dataManager.limiterItems.StockWingNum != stock_num) {
                param += string.Format("&wing={0}", stock_num);
            }

            if (dataManager.limiterItems.FreeWing != isFreepath) {
                param += string.Format("&freepath={0}", isFreepath ? "1" : "0");
            }

            //空文字だったらリクエスト送信しない
            if (param.Equals(string.Empty)) {
                // With no difference there is no request, no save, no refresh and no popup.
                yield break;
            }

            MFRequest request = MFRequest.AttachRequest(this.gameObject);
            yield return StartCoroutine(request.StartRequest("debug_status", 
                                                             param, 
                                                             MFRequest.ConnectionMode.Normal));

            Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
            APIUserDataResult userdata = new APIUserDataResult(dic);

            // SetDataFromAPIResult is a coroutine and is awaited before WriteSaveData, so the save
            // holds the updated values. SetUserInfo then reloads the labels from dataManager.
            yield return StartCoroutine(dataManager.SetDataFromAPIResult(userdata));
            dataManager.WriteSaveData();

            // This refresh also rebuilds both chapter lists and reselects the auto-save position,
            // so any chapter picked but not jumped to is lost here.
            SetUserInfo();

            // ポップアップ表示
            string title = "メッセージ";
            string message = "サーバーのデータを更新しました";
            // Only a left button, with no callback, so the screen stays as it is afterwards.
            TwoButtonPopup pop = TwoButtonPopup.Create();
            pop.SetTexts(title, message);
            pop.SetButtonLeft("ＯＫ");
        }

        #region - 簡易テストモード -

        /// <summary>
        /// くさのね復刻専用テストモードへ移動する
        /// </summary>
        public void OnClickKusanoneMode()
        {
            // These mode buttons differ only in target scene name, and all use an instant fade.
            SceneChange("DebugModeKusanone", FadeType.Now_Now);
        }
        /// <summary>
        /// Othre専用テストモードへ移動する
        /// </summary>
        public void OnClickOthreMode()
        {
            SceneChange("DebugModeOthers", FadeType.Now_Now);
        }
        /// <summary>
        /// フロージャンプ専用テストモードへ移動する
        /// </summary>
        public void OnClickFlowJumpMode()
        {
            SceneChange("DebugModeFlowJump", FadeType.Now_Now);
        }
        /// <summary>
        /// デバッグモードに戻る
        /// </summary>
        public void OnClickReturn()
        {
            SceneChange("DebugMode", FadeType.Now_Now);
        }

        /// <summary>
        /// OK.ポップアップ表示
        /// </summary>
        public void OnPopup1()
        {
            // Test popups with no callbacks attached, so their buttons run no code from this
            // class.
            TwoButtonPopup pop = TwoButtonPopup.Create();
            pop.SetTexts("テスト", "ポップアップ表示テスト");
            pop.SetButtonLeft("ＯＫ");
        }

        /// <summary>
        /// YESNO.ポップアップ表示
        /// </summary>
        public void OnPopup2()
        {
            TwoButtonPopup pop = TwoButtonPopup.Create();
            pop.SetTexts("テスト", "ポップアップ表示テスト");
            pop.SetButtonLeft("はい");
            pop.SetButtonRight("いいえ");
        }

        /// <summary>
        /// リミットアイテムの情報を作成する
        /// </summary>
        public void OnCreateLimiterItemsDebugData()
        {
        }

        /// <summary>
        /// デバッグ_トップへボタンを押したらここを実行してください
        /// </summary>
        public void TopMenu()
        {
            // Uses FadeType.Normal, unlike the other debug jumps. It is also where
            // SendAccountExistCheck goes silently when account_check returns a failing code with
            // an empty openStr.
            SceneChange("TopMenu", FadeType.Normal);
        }

        #endregion - 簡易テストモード -

        /// <summary>
        /// PlayerPrefsの規約利用確認フラグを変更
        /// </summary>
        void ChangeCheckTermsFlg()
        {
            // Any stored value other than 1, including a missing key, counts as off and becomes 1,
            // while 1 becomes 0. The label is read back from PlayerPrefs, so it shows what was
            // stored.
            bool flg = PlayerPrefs.GetInt("termsCheck", 0) == 1;
            if (flg) {
                PlayerPrefs.SetInt("termsCheck", 0);
            } else {
                PlayerPrefs.SetInt("termsCheck", 1);
            }
            InfoText_flg5.text = "termsCheck：" + PlayerPrefs.GetInt("termsCheck", 0);
        }
        /// <summary>
        /// 「クマッチデータ」ボタンを押すと「IsNmpIDLinkDisp」の値を反転させる
        /// </summary>
        void ChangeNmpIDLinkDispFlg()
        {
            // The local variable hides the inherited dataManager and takes the instance from
            // DataManager.GetDataManager.
            DataManager dataManager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = dataManager.systemSaveData;
            // Flips the flag through its setter and rereads the getter for the label, so the label
            // shows the value the setter left in place.
            if (systemSaveData.IsNmpIDLinkDisp) {
                systemSaveData.SetNmpIDLinkDispFlg(false);
            } else {
                systemSaveData.SetNmpIDLinkDispFlg(true);
            }

            InfoText_flg2.text = "IsNmpIDLinkDisp：" + systemSaveData.IsNmpIDLinkDisp;
        }
		/// <summary>
        /// 「クマッチデータ」ボタンを押すと「IsNmpIDRegist」の値を反転させる
        /// </summary>
        void ChangeNmpIDRegistFlg()
        {
            // IsNmpIDRegist is also rewritten by SendAccountExistCheck's default branch on every
            // check that reaches it, so a value set here lasts only until then.
            DataManager dataManager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = dataManager.systemSaveData;
            if (systemSaveData.IsNmpIDRegist) {
                systemSaveData.SetNmpIDRegistFlg(false);
            } else {
                systemSaveData.SetNmpIDRegistFlg(true);
            }

            InfoText_flg3.text = "IsNmpIDRegist：" + systemSaveData.IsNmpIDRegist;
        }
        /// <summary>
        /// 「クマッチデータ」ボタンを押すと「IsNmpIDUnlink」の値を反転させる
        /// </summary>
        void ChangeNmpIDUnlinkFlg()
        {
            // MailIDLinksetCheck reads this flag: when it is true, a type 6 result becomes 99.
            // Toggling it here switches the next check between the PopupC notice and the default
            // branch.
            DataManager dataManager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = dataManager.systemSaveData;
            if (systemSaveData.IsNmpIDUnlink) {
                systemSaveData.SetNmpIDUnlinkFlg(false);
            } else {
                systemSaveData.SetNmpIDUnlinkFlg(true);
            }

            InfoText_flg4.text = "IsNmpIDUnlink：" + systemSaveData.IsNmpIDUnlink;
        }
        /// <summary>
        /// 「クマッチデータ」ボタンを押すと「IsNmpIDFirstCheck」の値を反転させる
        /// </summary>
        void ChangeNmpIDFirstCheckFlg()
        {
            // SendHandoverMailRegist and SendHandoverAccountRegist also set this flag to true on
            // success.
            DataManager dataManager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = dataManager.systemSaveData;
            if (systemSaveData.IsNmpIDFirstCheck) {
                systemSaveData.SetNmpIDFirstCheckFlg(false);
            } else {
                systemSaveData.SetNmpIDFirstCheckFlg(true);
            }

            InfoText_flg1.text = "IsNmpIDFirstCheck：" + systemSaveData.IsNmpIDFirstCheck;
        }

        #region - MailID接続確認・MailID通常系 - 
        /// <summary>
        /// データ引継ぎ・新お知らせ
        /// </summary>
        public void OnHandOverButton()
        {
            // Runs SendAccountExistCheck with isChange true and an empty openStr. A failing
            // response code therefore moves to TopMenu without any popup.
            CheckMailID();
        }

        public void OnMailIDHandoverButton()
        {
            OpenMailIDHandoverPopup();
        }

        public void OnMailIDHandoverButton(System.Collections.ArrayList arr)
        {
            // Positional contract: index 0 is the nmpid and 1 the password. as string gives null
            // for a non-string item, and a list with fewer than two items throws
            // ArgumentOutOfRangeException.
            string nmpid = arr[0] as string;
            string password = arr[1] as string;

            OpenMailIDHandoverPopup(nmpid, password);
        }

        public void OnMailIDOldHandOverButton()
        {
            OpenMailIDOldHandOverPopup();
        }

        /// <summary>
        /// The handover code and return_popup keep their empty defaults, so the popup opens with
        /// only the ID filled in.
        /// </summary>
        public void OnMailIDOldHandOverButton(string nmpid)
        {
            OpenMailIDOldHandOverPopup(nmpid);
        }

        public void OnMailIDOldHandOverButton(System.Collections.ArrayList arr)
        {
            // Three positions: nmpid, handover code, and a return_popup name that is handed to the
            // popup unchanged.
            string nmpid = arr[0] as string;
            string handoverCode = arr[1] as string;
            string return_popup = arr[2] as string;

            OpenMailIDOldHandOverPopup(nmpid, handoverCode, return_popup);
        }

        public void OnMailIDRegistButton()
        {
            OpenMailIDRegistPopup();
        }

        public void OnMailIDRegistButton(System.Collections.ArrayList arr)
        {
            // Index 0 becomes the popup's nmpid and index 1 its input_password, the same two
            // values OpenFinishAccountRegistPopup passes back on failure.
            string oldMailID = arr[0] as string;
            string password = arr[1] as string;

            OpenMailIDRegistPopup(oldMailID, password);
        }

        public void OnMailIDAddChangeButton()
        {
            OpenMailIDAddChangePopup();
        }

        public void OnMailIDAddChangeButton(System.Collections.ArrayList arr)
        {
            // Order is old ID, new ID, password, the same order SendAccountAddChange reads its
            // array in.
            string oldMailID = arr[0] as string;
            string newMailID = arr[1] as string;
            string password = arr[2] as string;

            OpenMailIDAddChangePopup(oldMailID, newMailID, password);
        }

        public void OnMailIDPassReissueButton()
        {
            OpenMailIDPassReissuePopup();
        }

        public void OnMailIDPassReissueButton(string nmpid)
        {
            OpenMailIDPassReissuePopup(nmpid);
        }

        /// <summary>
        /// タイトル画面で引継ぎ番号入力画面へ遷移
        /// </summary>
        public void CheckMailID()
        {
            // The coroutine runs on this component, so it stops if this object is destroyed by a
            // scene change before the reply arrives.
            StartCoroutine(SendAccountExistCheck());
        }

        /// <summary>
        /// タイトル画面で引継ぎ番号入力画面へ遷移
        /// </summary>
        public void CheckMailIDRegistFirst()
        {
            // Passes "MailIDRegistFirstPopup" as openStr, which is neither empty nor "Login". A
            // registered result opens the handover popup in regist mode, and a failing code shows
            // the error popup instead of going to TopMenu.
            StartCoroutine(SendAccountExistCheck(true,"MailIDRegistFirstPopup"));
        }

        /// <summary>
        /// 引継ぎコードの受け渡しを正常に
        /// 行えるかのチェックを行わずに
        /// データ引継ぎへの道筋を作る
        /// </summary>
        public void OpenHandOverPopup(string nmpidmode = "",string nmpid = "")
        {
            // Each opener assigns its fields right after Create and before SetCallbackObject.
            // SendAccountExistCheck passes "regist" with the address, or "unregist" alone, and the
            // empty defaults open the popup with neither.
            HandOverPopup handOver = HandOverPopup.Create();
            handOver.nmpidmode = nmpidmode;
            handOver.nmpid = nmpid;
            handOver.SetCallbackObject(gameObject);
        }

        void OpenMailIDHandoverPopup(string nmpid = "", string password = "")
        {
            MailIDHandoverPopup handOver = MailIDHandoverPopup.Create();
            handOver.nmpid = nmpid;
            // The prefilled password comes only from the two-item overload or from a caller; the
            // plain button opens it empty.
            handOver.input_password = password;
            handOver.SetCallbackObject(gameObject);
        }

        void OpenMailIDOldHandOverPopup(string nmpid = "",string handoverCode = "", string return_popup = "")
        {
            MailIDOldHandoverPopup handOver = MailIDOldHandoverPopup.Create();
            handOver.nmpid = nmpid; 
            handOver.input_passCode = handoverCode;
            // return_popup arrives untouched from the three-item overload, and nothing in this
            // class reads it back.
            handOver.return_popup = return_popup;
            handOver.SetCallbackObject(gameObject);
        }

        public void OpenMailIDRegistPopup(string nmpid = "",string pass = "")
        {
            MailIDRegistPopup mailIDRegist = MailIDRegistPopup.Create();
            mailIDRegist.nmpid = nmpid;
            mailIDRegist.input_password = pass;
            mailIDRegist.SetCallbackObject(gameObject);
        }

        void OpenMailIDRegistFirstPopup(string nmpid)
        {
            DataManager dataManager = DataManager.GetDataManager();
            SystemSaveData systemSaveData = dataManager.systemSaveData;
            // IsNmpIDLinkDisp is set before the popup exists, so the flag is already true even if
            // the popup is closed without action.
            systemSaveData.SetNmpIDLinkDispFlg(true);
            MailIDRegistFirstPopup mailIDRegist = MailIDRegistFirstPopup.Create();
            mailIDRegist.nmpid = nmpid;
            mailIDRegist.SetCallbackObject(gameObject);
        }

        public void OpenMailIDAddChangePopup(string oldMailID = "",string newMailID = "", string password = "")
        {
            MailIDAddChangePopup mailIDRegist = MailIDAddChangePopup.Create();
            // oldMailID goes to nmpid and newMailID to new_nmpid. This is how
            // OpenFinishAccountAddChangePopup refills the form after a failed request.
            mailIDRegist.nmpid = oldMailID;
            mailIDRegist.new_nmpid = newMailID;
            mailIDRegist.input_password = password;
            mailIDRegist.SetCallbackObject(gameObject);
        }

        public void OpenMailIDPassReissuePopup(string nmpid = "")
        {
            MailIDPassReissuePopup passReIssue = MailIDPassReissuePopup.Create();
            // OpenFinishAccountPassResetPopup reopens this form with the address it was given, so
            // a failed reset returns here with the ID filled in.
            passReIssue.nmpid = nmpid;
            passReIssue.SetCallbackObject(gameObject);
        }
        #endregion

        #region - MailID接続確認・MailID通常系

        /// <summary>
        /// 接続確認APIの返却値から表示するポップアップの種類を判別する
        /// 0.何もしない
        /// 1.ナイトメアIDへゲームデータを登録する
        /// 2.以前のスマホからゲームデータを引き継ぐか確認する
        /// 3.4.アカウント連携ポップアップを表示する
        /// 5.別のナイトメアIDへ紐付けし直す
        /// 6.ナイトメアIDの登録が解除されている
        /// 99.一度ナイトメアIDを解除しているので何もしない
        /// </summary>
        protected int MailIDLinksetCheck(object requestData)
        {
            // Reads six integer flags from the reply and walks a fixed decision tree. Trace:
            // mailid_regist 1, gamedata_link 1, socialid_link 0 and beforesetting 0 give 2;
            // beforesetting 1 gives 3 instead. Each key is read with the dictionary indexer, so a
            // missing key throws KeyNotFoundException.
            int popupType = 0;

            Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(requestData);
            int resCode = ObnedorTools.ToInt(dic["mailid_regist"]);
            int gameDataLink = ObnedorTools.ToInt(dic["gamedata_link"]);
            int socialIdLink = ObnedorTools.ToInt(dic["socialid_link"]);
            int socialIdLinkEnable = ObnedorTools.ToInt(dic["socialid_link_enable"]);
            int equalFlg = ObnedorTools.ToInt(dic["equal_flg"]);
            int beforeSetting = ObnedorTools.ToInt(dic["beforesetting"]);

            if (resCode == 1) {
                if (gameDataLink == 1) {
                    if (socialIdLink == 1) {
                        if (socialIdLinkEnable == 1) {
                            // When the social link is enabled and equal_flg is 1, the type stays
                            // 0, and the caller falls to its default branch.
                            if (equalFlg != 1) {
                                popupType = 4;
                            }
                        } else {
                            popupType = 3;
                        }
                    } else if (beforeSetting == 1) {
                        popupType = 3;
                    } else {
                        popupType = 2;
                    }
                } else if (socialIdLink == 1 && socialIdLinkEnable == 1) {
                    // With no game-data link, an enabled social link gives 5 and every other case
                    // gives 1.
                    popupType = 5;
                } else {
                    popupType = 1;
                }
            } else if (socialIdLink == 1 && socialIdLinkEnable != 1) {
                // When mailid_regist is not 1, only a disabled social link yields 6. Every other
                // combination returns 0.
                popupType = 6;
            }

            if (popupType == 6) {
                DataManager dataManager = DataManager.GetDataManager();
                SystemSaveData systemSaveData = dataManager.systemSaveData;
                // Type 6 becomes 99 once IsNmpIDUnlink is true, which OpenMailIDLinksetPopupC
                // sets. The unlinked notice therefore shows once, and later checks reach the
                // default branch, since 99 has no case of its own in SendAccountExistCheck.
                if (systemSaveData.IsNmpIDUnlink) {
                    popupType = 99;
                }
            }

            return popupType;
        }

        /// <summary>
        /// アカウントの接続確認ができないパターン
        /// </summary>
        protected void OpenMailIDLinksetPopup(string nmpID)
        {
            // Used for both types 3 and 4. The popup receives only the address.
            MailIDLinksetPopup Mailidlinkset = MailIDLinksetPopup.Create();
            Mailidlinkset.nmpid = nmpID;
            Mailidlinkset.SetCallbackObject(gameObject);
        }
        
        protected void OpenTestPopup()
        {
            string nmpID = "tester@mail.example";
            // Opens notice D with a fixed sample address. Its Yes button then sends a live
            // account_linkset request for that address.
            OpenMailIDLinksetPopupD(nmpID);
        }

        /// <summary>
        /// ナイトメアIDにゲームデータを登録する
        /// </summary>
        protected void OpenMailIDLinksetPopupA(string nmpID)
        {
            string title = "お知らせ";
            // The {0} placeholder receives nmpID. The bracketed hex tags are NGUI color markup and
            // [-] ends the latest color, so the address stands in its own color between the two
            // paragraphs.
            string mess = string.Format("[321400]このスマホには[006BFF]ナイトメアID[-]が登録されています。\n".Replace(@"\n", "\n")
                                      + "\n"
                                      + "[FF1B00]{0}[-]\n".Replace(@"\n", "\n")
                                      + "\n"
                                      + "[006BFF]ナイトメアID[-]に『オズの国の歩き方』のデータを登録します。", nmpID);

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeWidth(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            // The only button is Yes. It links this device's data to nmpID through
            // account_linkset, and the result popup then sets the flags.
            tp.SetButtonLeft("はい", () =>
            {
                StartCoroutine(SendAccountLinkset(nmpID));
            });
        }

        /// <summary>
        /// 以前のスマホからゲームデータを引き継ぐか確認する
        /// </summary>
        protected void OpenMailIDLinksetPopupB(string nmpID)
        {
            string title = "お知らせ";
            string mess = string.Format("[321400]このスマホには[006BFF]ナイトメアID[-]が登録されています。\n".Replace(@"\n", "\n")
                                      + "\n"
                                      + "[FF1B00]{0}[-]\n".Replace(@"\n", "\n")
                                      + "\n"
                                      + "以前のスマホからゲームデータを引っ越して持ってきますか？", nmpID);

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeWidth(360);
            tp.SetMessSizeHeight(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            // Yes brings the other device's data here through handover_autoregist, with nmpID as
            // the handover id. No opens B2 to confirm starting fresh.
            tp.SetButtonLeft("はい", () =>
            {
                StartCoroutine(SendHandoverAutoRegist(nmpID));
            });
            tp.SetButtonRight("いいえ", () =>
            {
                OpenMailIDLinksetPopupB2(nmpID);
            });
        }

        /// <summary>
        /// 上記でいいえの人向け
        /// </summary>
        protected void OpenMailIDLinksetPopupB2(string nmpID)
        {
            string title = "お知らせ";
            string mess = string.Empty;
            mess += "[321400]";
            mess += "ナイトメアIDに登録してある、";
            mess += "[006BFF]別のスマホの[-]";
            mess += "[FF0000]『オズの国の歩き方』[-]";
            mess += "のデータ（進行状況や課金情報など）を消して";
            mess += "[006BFF]新規として[-]";
            mess += "はじめます。\n".Replace(@"\n", "\n");
            mess += "\n";
            mess += "以前の";
            mess += "[006BFF]別のスマホ[-]";
            mess += "にある";
            mess += "[FF0000]『オズの国の歩き方』[-]";
            mess += "のデータは削除され引き継ぎで持ってくることができなくなりますが、よろしいですか？";
            

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeHeight(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            tp.SetButtonLeft("はい", () =>
            {
                StartCoroutine(SendAccountLinkset(nmpID));
            });
            tp.SetButtonRight("いいえ", () =>
            {
                // B and B2 open each other on No, so the tester moves between them until choosing
                // one of the two Yes paths.
                OpenMailIDLinksetPopupB(nmpID);
            });
        }

        /// <summary>
        /// 登録されていたナイトメアIDが別のスマホへ引き継がれた時
        /// </summary>
        protected void OpenMailIDLinksetPopupC()
        {
            string title = "お知らせ";
            string mess = string.Empty;
            mess += "[321400]";
            mess += "登録されていた";
            mess += "[006BFF]ナイトメアID[-]は、";
            mess += "別のスマホの";
            mess += "[FF0000]『オズの国の歩き方』[-]";
            mess += "へ引き継ぎされました。\n\n".Replace(@"\n", "\n");
            mess += "このスマホの";
            mess += "[FF0000]『オズの国の歩き方』[-]";
            mess += "が登録されている";
            mess += "[006BFF]ナイトメアID[-]";
            mess += "はありません。\n\n".Replace(@"\n", "\n");
            mess += "もう一度新しい";
            mess += "[006BFF]ナイトメアID[-]";
            mess += "の登録をしてくださいね。";

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeHeight(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            // The flags are written only in the Yes callback, before going to Title: registered
            // off, link display off, unlinked on. On the next check a type 6 reply becomes 99 and
            // falls to the default branch. There IsNmpIDRegist is cleared again, and the handover
            // popup opens in unregist mode unless openStr is "Login".
            tp.SetButtonLeft("はい", () =>
            {
                DataManager dataManager = DataManager.GetDataManager();
                SystemSaveData systemSaveData = dataManager.systemSaveData;
                systemSaveData.SetNmpIDRegistFlg(false);
                systemSaveData.SetNmpIDLinkDispFlg(false);
                systemSaveData.SetNmpIDUnlinkFlg(true);

                SceneChange("Title", FadeType.Normal);
            });
        }

        protected void OpenMailIDLinksetPopupD(string nmpID)
        {
            string title = "お知らせ";
            string mess = string.Empty;
            mess += "[321400]";
            mess += "このスマホには下記の";
            mess += "[006BFF]ナイトメアID[-]";
            mess += "が上書きで登録されています。";
            mess += "\n\n".Replace(@"\n", "\n");
            mess += "[FF1B00]";
            mess += nmpID;
            mess += "[-]\n\n".Replace(@"\n", "\n");
            mess += "このスマホの";
            mess += "[FF0000]『オズの国の歩き方』[-]";
            mess += "のデータは、別のナイトメアＩＤに紐付けされていますので、上記のナイトメアIDのデータに紐付けし直します。";

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeHeight(260);
            tp.SetPivot(UIWidget.Pivot.Left);
            tp.SetButtonLeft("はい", () =>
            {
                // Like A, Yes sends account_linkset for nmpID. Only the message text differs.
                StartCoroutine(SendAccountLinkset(nmpID));
            });
        }

        /// <summary>
        /// データ引継ぎ完了ポップアップ
        /// </summary>
        private void OpenFinishHandOverPopup()
        {
            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts("データ引き継ぎ", "データの引き継ぎが\n完了しました。");
            // The only button leads to Title, so a completed handover always leaves the debug
            // screen.
            tp.SetButtonLeft("ＯＫ", () =>
            {
                SceneChange("Title", FadeType.Normal);
            });
        }

        #endregion

        #region - MailID通常系 - 

        /// <summary>
        /// 引継ぎ番号と引継ぎパスワードでアカウント登録(server.php)
        /// </summary>
        public IEnumerator SendHandoverMailRegist(System.Collections.ArrayList arr)
        {
            // Positional arguments: 0 is the handover id and 1 the password. They are inserted
            // into the query as typed.
            string handoverCode = arr[0] as string;
            string passCode = arr[1] as string;

            Indicator.Show(30);
            string param = string.Empty;
            param += string.Format("&handover_id={0}", handoverCode);
            param += string.Format("&handover_pass={0}", passCode);

            MFRequest request = MFRequest.AttachRequest(gameObject);
            // Set before StartRequest so it applies to this request. This method then builds every
            // error popup itself from errorType and responseCode.
            request.ignoreAutoReactionErrorType = MFRequestErrorType.All;
            yield return StartCoroutine(request.StartRequest("handover_mailregist", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;
            // A ResourceVersion error type is handled like None. A reply flagged only for that
            // still has its responseCode and data used.
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                // 2000 is the only success code. Any other code takes the error branch below.
                if (request.requestData.responseCode == "2000") {
                    // データ引継ぎ復帰処理
                    DataManager dataMng = DataManager.GetDataManager();
                    SystemSaveData ssd = dataMng.systemSaveData;

                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    APIUserDataResult data = new APIUserDataResult(dic);
                    // SetDataFromAPIResult finishes before WriteSaveData. DeleteParameters and
                    // initParameters run only after the write, so the server data is saved before
                    // the in-memory parameters are cleared.
                    yield return StartCoroutine(dataMng.SetDataFromAPIResult(data));
                    dataMng.WriteSaveData();

                    // パスワードは削除
                    dataMng.DeleteParameters();
                    dataMng.initParameters();   //一回初期化

                    // ssd was taken from systemSaveData before the reset, and the two flags are
                    // written through that reference afterwards.
                    ssd.SetNmpIDFirstCheckFlg(true);
                    ssd.SetNmpIDLinkDispFlg(true);

                    Indicator.Stop();
                    // Every exit of this method stops the Indicator before opening its popup, so
                    // the indicator never stays over a result.
                    OpenFinishHandOverPopup();

                    yield break;
                } else {
                    title = "エラー";
                    try {
                        // 5143 gets its own fixed text. Other codes use the server's errorMessage
                        // plus the code, or the generic text when that message is empty. A
                        // NullReferenceException while reading these fields also falls back to the
                        // generic text.
                        if (request.requestData.responseCode == "5143") {
                            message = "[321400]ナイトメアIDが見つかりません。ナイトメアIDの確認をお願いします。\n".Replace(@"\n", "\n")
                                     + "\n"
                                     + "未登録または変更申請中の方は、[FF0000]処理を完了させてから[-]引き継ぎをしてください。";
                        } else if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                            message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                string.Format("（エラーコード：{0}）", request.requestData.responseCode.code);
                        else
                            message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    } catch (NullReferenceException) {
                        message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    }
                }
            } else {
                title = "エラー";
                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
            }

            Indicator.Stop();
            TwoButtonPopup TP = TwoButtonPopup.Create();
            TP.SetTexts(title, message);
            TP.SetButtonRight("タイトルへ", () =>
            {
                SceneChange("Title", FadeType.Normal);
            });
            // 4141 and 5143 get no resend button, only the Title button, and are left-aligned;
            // 5143 also has its message color set. Any other failure, transport errors included,
            // can resend the same arr by restarting this coroutine.
            if (request.requestData.responseCode == "4141" || request.requestData.responseCode == "5143") {
                TP.SetPivot(UIWidget.Pivot.Left);
                if (request.requestData.responseCode == "5143") { 
                    TP.SetMessColor(255, 255, 255, 255);
                }
            } else {
                TP.SetButtonLeft("再送信", () =>
                {
                    StartCoroutine(SendHandoverMailRegist(arr));
                });

            }
        }

        /// <summary>
        /// 引継ぎ番号と引継ぎパスワードでアカウント登録(server.php)
        /// </summary>
        public IEnumerator SendHandoverAutoRegist(string handoverCode)
        {
            // Only the handover id is sent, and no password. OpenMailIDLinksetPopupB supplies it
            // from the account_check address. ignoreAutoReactionErrorType is not set for this
            // request.
            Indicator.Show(30);
            string param = string.Empty;
            param += string.Format("&handover_id={0}", handoverCode);

            MFRequest request = MFRequest.AttachRequest(gameObject);
            yield return StartCoroutine(request.StartRequest("handover_autoregist", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                if (request.requestData.responseCode == "2000") {
                    // データ引継ぎ復帰処理
                    DataManager dataMng = DataManager.GetDataManager();
                    SystemSaveData ssd = dataMng.systemSaveData;

                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    APIUserDataResult data = new APIUserDataResult(dic);
                    // Same order as the other handovers: apply the server data, write the save,
                    // then reset the parameters.
                    yield return StartCoroutine(dataMng.SetDataFromAPIResult(data));
                    dataMng.WriteSaveData();

                    // パスワードは削除
                    dataMng.DeleteParameters();
                    dataMng.initParameters();   //一回初期化

                    // The flags here differ from the other handovers: link display on, registered
                    // on, unlinked off. IsNmpIDFirstCheck is left as it was.
                    ssd.SetNmpIDLinkDispFlg(true);
                    ssd.SetNmpIDRegistFlg(true);
                    ssd.SetNmpIDUnlinkFlg(false);

                    Indicator.Stop();
                    OpenFinishHandOverPopup();

                    yield break;
                } else {
                    title = "エラー";
                    try {
                        // The error text formats responseCode itself, where SendHandoverMailRegist
                        // formats responseCode.code.
                        if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                            message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                string.Format("（エラーコード：{0}）", request.requestData.responseCode);
                        else
                            message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    } catch (NullReferenceException) {
                        message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    }
                }
            } else {
                title = "エラー";
                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
            }

            Indicator.Stop();
            TwoButtonPopup TP = TwoButtonPopup.Create();
            TP.SetTexts(title, message);
            TP.SetButtonRight("タイトルへ", () =>
            {
                SceneChange("Title", FadeType.Normal);
            });
            // Only 4141 removes the resend button. A resend restarts this coroutine with the same
            // handoverCode.
            if (request.requestData.responseCode != "4141") {
                TP.SetButtonLeft("再送信", () =>
                {
                    StartCoroutine(SendHandoverAutoRegist(handoverCode));
                });
            }
        }

        /// <summary>
        /// 引継ぎ番号と引継ぎコードでアカウント登録(server.php)
        /// </summary>
        public IEnumerator SendHandoverAccountRegist(System.Collections.ArrayList arr)
        {
            // Sends an nmpid with a handover code instead of a password. Index 0 is the ID and 1
            // the code.
            string nmpID = arr[0] as string;
            string handoverCode = arr[1] as string;

            Indicator.Show(30);
            string param = string.Empty;
            param += string.Format("&handover_id={0}", nmpID);
            param += string.Format("&handover_code={0}", handoverCode);

            MFRequest request = MFRequest.AttachRequest(gameObject);
            request.ignoreAutoReactionErrorType = MFRequestErrorType.All;
            yield return StartCoroutine(request.StartRequest("handover_accountregist", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                if (request.requestData.responseCode == "2000") {
                    // データ引継ぎ復帰処理
                    DataManager dataMng = DataManager.GetDataManager();
                    SystemSaveData ssd = dataMng.systemSaveData;

                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    APIUserDataResult data = new APIUserDataResult(dic);
                    yield return StartCoroutine(dataMng.SetDataFromAPIResult(data));
                    dataMng.WriteSaveData();

                    // パスワードは削除
                    dataMng.DeleteParameters();
                    dataMng.initParameters();   //一回初期化

                    // Same flags as SendHandoverMailRegist on success: first check on, link
                    // display on.
                    ssd.SetNmpIDFirstCheckFlg(true);
                    ssd.SetNmpIDLinkDispFlg(true);

                    Indicator.Stop();
                    OpenFinishHandOverPopup();

                    yield break;
                } else {
                    title = "エラー";
                    try {
                        // 5142 and 5143 get fixed messages. With 4141, they are the codes that
                        // lose the resend button below.
                        if (request.requestData.responseCode == "5142") {
                            message = "[321400]引き継ぎコードを発行した端末に、ナイトメアIDが登録されています。ナイトメアIDで引き継ぎを行ってください。";
                        } else if (request.requestData.responseCode == "5143") {
                            message = "[321400]ナイトメアIDが見つかりません。ナイトメアIDの確認をお願いします。\n".Replace(@"\n", "\n")
                                    + "\n"
                                    + "未登録または変更申請中の方は、[FF0000]処理を完了させてから[-]引き継ぎをしてください。";
                        } else if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                            message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                string.Format("（エラーコード：{0}）", request.requestData.responseCode.code);
                        else
                            message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    } catch (NullReferenceException) {
                        message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    }
                }
            } else {
                title = "エラー";
                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
            }

            Indicator.Stop();
            TwoButtonPopup TP = TwoButtonPopup.Create();
            TP.SetTexts(title, message);
            TP.SetButtonRight("タイトルへ", () =>
            {
                SceneChange("Title", FadeType.Normal);
            });
            if (request.requestData.responseCode == "4141" ||
                request.requestData.responseCode == "5142" ||
                request.requestData.responseCode == "5143") {
                TP.SetPivot(UIWidget.Pivot.Left);
                if (request.requestData.responseCode == "5143") { 
                    TP.SetMessColor(255, 255, 255, 255);
                }
            } else {
                TP.SetButtonLeft("再送信", () =>
                {
                    StartCoroutine(SendHandoverAccountRegist(arr));
                });

            }
        }

        /// <summary>
        /// 対象のアカウントが登録されているかの確認
        /// </summary>
        /// <returns>The account regist.</returns>
        public IEnumerator SendAccountExistCheck(bool isChange = true, string openStr = "")
        {
            // Sends account_check with no parameters. With isChange false, the default branch
            // still updates IsNmpIDRegist but opens no popup. openStr marks the caller: empty from
            // the menu, "Login" or "MailIDLogin" per the comments below, or
            // "MailIDRegistFirstPopup" from CheckMailIDRegistFirst.
            Indicator.Show(30);
            string param = string.Empty;

            MFRequest request = MFRequest.AttachRequest(gameObject);
            yield return StartCoroutine(request.StartRequest("account_check", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;

            // ===========接続確認API用===========
            int ResCode = 0;
            string NmpID = string.Empty;
            int GameDataLink = 0;
            int SocialIDLink = 0;
            int SocialIDLinkEnable = 0;
            int EqualFlg = 0;
            int BeforeSetting = 0;
            // ===================================
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                if (request.requestData.responseCode == "2000") {

                    // データマネージャー情報取得
                    DataManager dataMng = DataManager.GetDataManager();
                    SystemSaveData ssd = dataMng.systemSaveData;

                    // ===========
                    // 接続確認
                    // ===========
                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    ResCode = ObnedorTools.ToInt(dic["mailid_regist"]);
                    // mailid_address becomes the address handed to every linkset and handover
                    // popup. Convert.ToString on a null object returns an empty string.
                    NmpID = Convert.ToString(dic["mailid_address"]);
                    GameDataLink = ObnedorTools.ToInt(dic["gamedata_link"]);
                    SocialIDLink = ObnedorTools.ToInt(dic["socialid_link"]);
                    SocialIDLinkEnable = ObnedorTools.ToInt(dic["socialid_link_enable"]);
                    EqualFlg = ObnedorTools.ToInt(dic["equal_flg"]);
                    BeforeSetting = ObnedorTools.ToInt(dic["beforesetting"]);
                    // The popup type is computed from the same raw data, so the switch and the
                    // ResCode used in its default branch agree.
                    int popup_type = MailIDLinksetCheck(request.requestData.data);

                    // The indicator is stopped before the switch, so no popup below opens under
                    // it.
                    Indicator.Stop();
                    // Types 3 and 4 share one popup, while 0 and 99 fall to default. Trace: with
                    // openStr "Login", mailid_regist 1 and type 0, the registered flag is set and
                    // the first-time register popup opens with the address.
                    switch (popup_type) {
                        case 1:
                            OpenMailIDLinksetPopupA(NmpID);
                            break;
                        case 2:
                            OpenMailIDLinksetPopupB(NmpID);
                            break;
                        case 3:
                            OpenMailIDLinksetPopup(NmpID);
                            break;
                        case 4:
                            OpenMailIDLinksetPopup(NmpID);
                            break;
                        case 5:
                            OpenMailIDLinksetPopupD(NmpID);
                            break;
                        case 6://MailIDの登録がされていない時 SocialIDリンクが切れている
                            OpenMailIDLinksetPopupC();
                            break;
                        default:
                            if (ResCode == 1) {
                                //重要。
                                //この画面が表示されたということはMyNetはログイン成功。即座にフラグを変更
                                ssd.SetNmpIDRegistFlg(true);
                                // The registered flag was already written above, so isChange only
                                // decides whether a popup follows.
                                if (isChange) {

                                    if (openStr == "Login") {
                                        OpenMailIDRegistFirstPopup(NmpID);
                                    } else {
                                        OpenHandOverPopup("regist", NmpID);
                                    }
                                }
                            } else {
                                // An unregistered result clears the flag on every check, even with
                                // isChange false. With openStr "Login", no popup follows.
                                ssd.SetNmpIDRegistFlg(false);
                                if (isChange) {
                                    if (openStr != "Login") {
                                        OpenHandOverPopup("unregist");
                                    }
                                }
                            }
                            break;
                    }

                    yield break;
                } else {
                    if (isChange) {
                        if (openStr == string.Empty) {
                            // メニュー画面から通信エラー時は表示しないで飛ばす
                            Indicator.Stop();
                            // For the menu caller a failing code is not shown at all; the screen
                            // moves to TopMenu.
                            TopMenu();
                        } else {
                            //openStr == "Login"はランチャーログインから
                            //openStr == "MailIDLogin"は規約利用確認画面から
                            title = "エラー";
                            try {
                                if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                                    message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                        string.Format("（エラーコード：{0}）", request.requestData.responseCode.code);
                                else
                                    message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                            } catch (NullReferenceException) {
                                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                            }
                            Indicator.Stop();
                            TwoButtonPopup TP = TwoButtonPopup.Create();
                            TP.SetTexts(title, message);
                            TP.SetMessSizeWidth(360);
                            TP.SetPivot(UIWidget.Pivot.Left);
                            TP.SetButtonRight("閉じる");
                            // Among failing codes only 5201 offers a resend, which reruns with
                            // isChange true and the same openStr.
                            if (request.requestData.responseCode == "5201") {

                              TP.SetButtonLeft("再送信", () =>
                              {
                                    StartCoroutine(SendAccountExistCheck(true,openStr));
                              });
                            }
                        }
                    }
                }
            } else {
                // Transport errors show a popup only when isChange is true, and never offer a
                // resend.
                if (isChange) {
                    Indicator.Stop();
                    title = "エラー";
                    message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";

                    TwoButtonPopup TP = TwoButtonPopup.Create();
                    TP.SetTexts(title, message);
                    TP.SetMessSizeWidth(360);
                    TP.SetPivot(UIWidget.Pivot.Left);
                    TP.SetButtonRight("閉じる");
                }
            }
        }

        /// <summary>
        /// アカウントを登録(server.php)
        /// </summary>
        /// <returns>The account regist.</returns>
        public IEnumerator SendAccountRegist(System.Collections.ArrayList arr)
        {
            // Sends the address and password as handover_id and handover_pass to account_regist.
            // The address is also written to the log.
            string handoverCode = arr[0] as string;
            string passCode = arr[1] as string;
            Indicator.Show(30);

            Debug.Log("nmpid:" + handoverCode);

            string param = string.Empty;
            param += string.Format("&handover_id={0}", handoverCode);
            param += string.Format("&handover_pass={0}", passCode);

            MFRequest request = MFRequest.AttachRequest(gameObject);
            yield return StartCoroutine(request.StartRequest("account_regist", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;
            int mailid_regist = 0;
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                if (request.requestData.responseCode == "2000") {
                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    Debug.Log("account_regist:" + dic["mailid_regist"].ToString());
                    mailid_regist = ObnedorTools.ToInt(dic["mailid_regist"]);

                    Indicator.Stop();
                    // The reply value is passed on with both inputs, so the result popup can
                    // refill the form with the same address and password.
                    OpenFinishAccountRegistPopup(mailid_regist, handoverCode, passCode);
                    yield break;
                } else {
                    title = "エラー";
                    try {
                        if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                            message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                string.Format("（エラーコード：{0}）", request.requestData.responseCode);
                        else
                            message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    } catch (NullReferenceException) {
                        message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    }
                }
            } else {
                title = "エラー";
                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
            }

            Indicator.Stop();
            TwoButtonPopup TP = TwoButtonPopup.Create();
            TP.SetTexts(title, message);
            TP.SetMessSizeWidth(360);
            TP.SetPivot(UIWidget.Pivot.Left);
            TP.SetButtonRight("閉じる");
            // Only 5200 and 5202 offer a resend. Any other failure shows just the close button.
            if (request.requestData.responseCode == "5200" || request.requestData.responseCode == "5202") {
                TP.SetButtonLeft("再送信", () =>
                {
                    StartCoroutine(SendAccountRegist(arr));
                });

            }
        }

        /// <summary>
        /// アカウントを登録(server.php)
        /// </summary>
        /// <returns>The account regist.</returns>
        public IEnumerator SendAccountAddChange(System.Collections.ArrayList arr)
        {
            string oldMailID = arr[0] as string;
            string newMailID = arr[1] as string;
            string password = arr[2] as string;

            Indicator.Show(30);
            Debug.Log("nmpid_old:" + oldMailID);
            Debug.Log("nmpid_new:" + newMailID);

            string param = string.Empty;
            // The query is built from the three labels, not from arr. arr's values feed only the
            // log, the result popup and the resend, so a resend sends whatever the labels hold at
            // that time.
            param += string.Format("&old_mail_id={0}", NmpidCode.text);
            param += string.Format("&old_mail_pass={0}", NmpidPassCode.text);
            param += string.Format("&new_mail_id={0}", PassorNewNmpid.text);

            MFRequest request = MFRequest.AttachRequest(gameObject);
            yield return StartCoroutine(request.StartRequest("account_addchange", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;
            int addchange_regist = 0;
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                if (request.requestData.responseCode == "2000") {
                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    Debug.Log("account_addchange:" + dic["addchange_regist"].ToString());
                    addchange_regist = ObnedorTools.ToInt(dic["addchange_regist"]);

                    Indicator.Stop();
                    // The array values, not the labels, go to the result popup, so a failed change
                    // reopens the form with what the overload received.
                    OpenFinishAccountAddChangePopup(addchange_regist, oldMailID, newMailID, password);
                    yield break;
                } else {
                    title = "エラー";
                    try {
                        if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                            message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                string.Format("（エラーコード：{0}）", request.requestData.responseCode);
                        else
                            message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    } catch (NullReferenceException) {
                        message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    }
                }
            } else {
                title = "エラー";
                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
            }

            Indicator.Stop();
            TwoButtonPopup TP = TwoButtonPopup.Create();
            TP.SetTexts(title, message);
            TP.SetMessSizeWidth(360);
            TP.SetPivot(UIWidget.Pivot.Left);
            TP.SetButtonRight("閉じる");
            // Only 5200 and 5204 offer a resend.
            if (request.requestData.responseCode == "5200" || request.requestData.responseCode == "5204") {
                TP.SetButtonLeft("再送信", () =>
                {
                    StartCoroutine(SendAccountAddChange(arr));
                });

            }
        }

        /// <summary>
        /// アカウントを登録(server.php)
        /// </summary>
        /// <returns>The account regist.</returns>
        public IEnumerator SendAccountPassReset(string handoverCode)
        {
            Indicator.Show(30);
            Debug.Log("nmpid_old:" + handoverCode);

            string param = string.Empty;
            // handover_id comes from NmpidCode.text. handoverCode goes only to the log, the result
            // popup and the resend.
            param += string.Format("&handover_id={0}", NmpidCode.text);

            MFRequest request = MFRequest.AttachRequest(gameObject);
            yield return StartCoroutine(request.StartRequest("account_passreset", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;
            int passreset_regist = 0;
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                if (request.requestData.responseCode == "2000") {
                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    Debug.Log("account_regist:" + dic["passreset_regist"].ToString());
                    passreset_regist = ObnedorTools.ToInt(dic["passreset_regist"]);

                    Indicator.Stop();
                    // The result popup receives handoverCode, so a failed reset reopens the
                    // reissue form with that value, not the label text.
                    OpenFinishAccountPassResetPopup(passreset_regist, handoverCode);
                    yield break;
                } else {
                    title = "エラー";
                    try {
                        if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                            message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                string.Format("（エラーコード：{0}）", request.requestData.responseCode);
                        else
                            message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    } catch (NullReferenceException) {
                        message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    }
                }
            } else {
                title = "エラー";
                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
            }

            Indicator.Stop();
            TwoButtonPopup TP = TwoButtonPopup.Create();
            TP.SetTexts(title, message);
            TP.SetMessSizeWidth(360);
            TP.SetPivot(UIWidget.Pivot.Left);
            TP.SetButtonRight("閉じる");
            // Only 5200 and 5203 offer a resend.
            if (request.requestData.responseCode == "5200" || request.requestData.responseCode == "5203") {
                TP.SetButtonLeft("再送信", () =>
                {
                    StartCoroutine(SendAccountPassReset(handoverCode));
                });

            }
        }

        /// <summary>
        /// アカウントを登録(server.php)
        /// </summary>
        /// <returns>The account regist.</returns>
        public IEnumerator SendAccountLinkset(string address)
        {
            Indicator.Show(30);
            string param = string.Empty;
            // The address is sent as nmp_id. Linkset popups A, B2 and D all end here, and so does
            // OpenTestPopup through D.
            param += string.Format("&nmp_id={0}", address);

            MFRequest request = MFRequest.AttachRequest(gameObject);
            yield return StartCoroutine(request.StartRequest("account_linkset", param, MFRequest.ConnectionMode.Normal));

            string title = string.Empty;
            string message = string.Empty;
            int account_linkset = 0;
            if (request.requestData.errorType == MFRequestErrorType.Non ||
                request.requestData.errorType == MFRequestErrorType.ResourceVersion) {
                if (request.requestData.responseCode == "2000") {
                    Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
                    Debug.Log("account_linkset:" + dic["account_linkset"].ToString());
                    account_linkset = ObnedorTools.ToInt(dic["account_linkset"]);

                    Indicator.Stop();
                    // The reply value and the address go to OpenFinishAccountLinkset, which alone
                    // changes the flags on success.
                    OpenFinishAccountLinkset(account_linkset,address);
                    yield break;
                } else {
                    title = "エラー";
                    try {
                        if (!string.IsNullOrEmpty(request.requestData.errorMessage))
                            message = string.Format("{0}\n\n", request.requestData.errorMessage) +
                                string.Format("（エラーコード：{0}）", request.requestData.responseCode);
                        else
                            message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    } catch (NullReferenceException) {
                        message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
                    }
                }
            } else {
                title = "エラー";
                message = "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください";
            }

            Indicator.Stop();
            TwoButtonPopup TP = TwoButtonPopup.Create();
            TP.SetTexts(title, message);
            TP.SetButtonRight("タイトルへ", () =>
            {
                SceneChange("Title", FadeType.Normal);
            });
            // Only 5200 can be resent. Every error popup from this method also offers the way back
            // to Title.
            if (request.requestData.responseCode == "5200") {
                TP.SetButtonLeft("再送信", () =>
                {
                    StartCoroutine(SendAccountLinkset(address));
                });

            }
        }

        /// <summary>
        /// アカウント確認でアカウントが存在しない時に表示
        /// （接続の可視化等を経験した後の表示はこの関数を使用しないこと）
        /// </summary>
        /// <param name="registRes">メール送信が成功した時：「0」値が存在する：「1」・失敗時：「2」</param>
        /// <param name="nmpid">ナイトメアID</param>
        /// <param name="password">パスワード</param>
        private void OpenFinishAccountRegistPopup(int registRes, string nmpid, string password)
        {
            string title;
            string mess;
            // Case 2 and the default share the same text, so any value other than 0 and 1 reads as
            // a send failure.
            switch (registRes) {
                case 0:
                    title = "メールを送信しました";
                    mess = "[321400]メールを送信しました。\n".Replace(@"\n", "\n")
                                + "届いたメールから、\n"
                                + "ナイトメアIDの登録確認を行ってください\n"
                                + "\n"
                                + "[FF0000]※確認するまではナイトメアIDの登録は完了していませんので、ご注意ください[-]";
                    break;
                case 1:
                    title = "メールアドレスが存在します";
                    mess = "[321400]入力されたアドレスはすでに登録されているため、登録する事ができません。";
                    break;
                case 2:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]メールの送信に失敗しました。\n".Replace(@"\n", "\n")
                                + "もう一度やり直してください。";
                    break;
                default:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]メールの送信に失敗しました。\n".Replace(@"\n", "\n")
                                + "もう一度やり直してください。";
                    break;
            }

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeWidth(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            tp.SetButtonLeft("はい", () =>
            {
                // Only 0 leaves for Title. Every other result reopens the register form with the
                // same address and password so they can be corrected.
                if (registRes == 0) {
                    SceneChange("Title", FadeType.Normal);
                } else {
                    OpenMailIDRegistPopup(nmpid,password);
                }
            });
        }

        //accountaddchg_address_zenngo	変換前のメールアドレス
        //accountaddchg_address_sakigo	変換後のメールアドレス
        //accountaddchg_result	実行結果
        //0：正常（仮登録）※正常実行はMFRequestErrorType.Noneになるはず
        //1：変換前のアドレスが見つからない
        //2：pass不一致
        //3：変換後のメールアドレスと一致
        //4：変換後のメールアドレスが既に使われている
        //5：発行失敗
        //10：変更前のメールアドレスがパスワード変更中
        //11：変更前・後のメールアドレスがアドレス変更中
        /// <summary>
        /// アカウント追加変更でのポップアップ表示
        /// </summary>
        public void OpenFinishAccountAddChangePopup(int addchangeRet,string oldMailID,string newMailID,string password)
        {
            string title;
            string mess;
            // Cases 3 and 4 share one text, and so do 5 and the default.
            switch (addchangeRet) {
                case 0:
                    title = "メールを送信しました";
                    mess = "[321400]メールを送信しました。\n".Replace(@"\n", "\n")
                                + "届いたメールから、メールアドレスの変更を完了して下さい。\n"
                                + "\n"
                                + "[FF0000]※まだメールアドレスは変更されておりませんのでご注意下さい。[-]";
                    break;
                case 1:
                    title = "メールアドレスが見つかりません";
                    mess = "[321400]入力されたアドレスは登録されていません。入力内容をご確認のうえ、もう一度申請をしてください。";
                    break;
                case 2:
                    title = "メールアドレスが見つかりません";
                    mess = "[321400]入力されたアドレスもしくはパスワードに不備があります。入力内容をご確認のうえ、もう一度申請をしてください。";
                    break;
                case 3:
                    title = "メールアドレスが存在します";
                    mess = "[321400]入力されたアドレスはすでに登録されているため、登録する事ができません。";
                    break;
                case 4:
                    title = "メールアドレスが存在します";
                    mess = "[321400]入力されたアドレスはすでに登録されているため、登録する事ができません。";
                    break;
                case 5:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
                    break;
                case 10:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]入力されたアドレスはパスワード変更中です。\n".Replace(@"\n", "\n")
                                + "パスワード変更を完了するか、パスワード変更申請から24時間経過後、もう一度申請をしてください。";
                    break;
                case 11:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]入力されたアドレスはアドレス変更中です。\n".Replace(@"\n", "\n")
                                + "アドレス変更を完了する、もしくはアドレス変更申請から24時間経過後、もう一度申請をしてください。";
                    break;
                default:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
                    break;
            }

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeWidth(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            tp.SetButtonLeft("はい", () =>
            {
                // Only 0 goes to Title. Other results reopen the change form with all three inputs
                // filled in.
                if (addchangeRet == 0) {
                    SceneChange("Title", FadeType.Normal);
                } else {
                    OpenMailIDAddChangePopup(oldMailID,newMailID,password);
                }
            });
        }

        public void OpenFinishAccountPassResetPopup(int passresetRet, string nmpid)
        {
            string title;
            string mess;
            // Cases 2 and the default share one text. Cases 3 and 4 reuse the address-change and
            // password-change messages from the add-change popup, where the same messages sit
            // under 11 and 10.
            switch (passresetRet) {
                case 0:
                    title = "メールを送信しました";
                    mess = "[321400]メールを送信しました。\n".Replace(@"\n", "\n")
                                + "届いたメールから、パスワードの変更を行って下さい。";
                    break;
                case 1:
                    title = "メールアドレスが見つかりません";
                    mess = "[321400]入力されたアドレスは登録されていません。入力内容をご確認のうえ、もう一度申請をしてください。";
                    break;
                case 2:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
                    break;
                case 3:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]入力されたアドレスはアドレス変更中です。\n".Replace(@"\n", "\n")
                                + "アドレス変更を完了する、もしくはアドレス変更申請から24時間経過後、もう一度申請をしてください。";
                    break;
                case 4:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]入力されたアドレスはパスワード変更中です。\n".Replace(@"\n", "\n")
                                + "パスワード変更を完了するか、パスワード変更申請から24時間経過後、もう一度申請をしてください。";
                    break;
                default:
                    title = "メールの送信に失敗しました";
                    mess = "[321400]メールの送信に失敗しました。\nもう一度やり直してください。";
                    break;
            }

            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeWidth(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            tp.SetButtonLeft("はい", () =>
            {
                // Only 0 goes to Title. Otherwise the reissue form reopens with nmpid.
                if (passresetRet == 0) {
                    SceneChange("Title", FadeType.Normal);
                } else {
                    OpenMailIDPassReissuePopup(nmpid);
                }
            });
        }

        #region - アカウント連携結果 -

        private void OpenFinishAccountLinkset(int accountlinksetRet,string nmpid)
        {
            string title = string.Empty;
            string mess = string.Empty;
            
            // Flags change only on 0: registered on, link display on, unlinked off, the same set
            // SendHandoverAutoRegist writes on success. Both outcomes leave through the same Title
            // button.
            if(accountlinksetRet == 0){
                title = "登録しました";
                mess = string.Format("[321400]このスマホのゲームデータを、ナイトメアID({0})に登録しました。",nmpid);
                
                DataManager dataManager = DataManager.GetDataManager();
                SystemSaveData systemSaveData = dataManager.systemSaveData;
                systemSaveData.SetNmpIDRegistFlg(true);
                systemSaveData.SetNmpIDLinkDispFlg(true);
                systemSaveData.SetNmpIDUnlinkFlg(false);
            }
            else{
                title = "登録に失敗しました";
                mess = "[321400]通信状態の良い場所でもう一度操作をしてください。";
            }
            
            // One popup for both outcomes, differing only in title and text.
            TwoButtonPopup tp = TwoButtonPopup.Create();
            tp.SetTexts(title, mess);
            tp.SetMessColor(255, 255, 255, 255);
            tp.SetMessSizeWidth(360);
            tp.SetPivot(UIWidget.Pivot.Left);
            tp.SetButtonLeft("はい", () =>
            {
                SceneChange("Title", FadeType.Normal);
            });
        }

        #endregion

        /// <summary>
        /// データ引継ぎコードをサーバーへ送信する
        /// </summary>
        public IEnumerator OnClickNmpidHandoverMailregist()
        {
            // Sends handover_mailregist with the ID and password labels, the endpoint
            // SendHandoverMailRegist also uses. It shows no indicator or popup and writes nothing
            // to the save.
            string param = string.Empty;
            Debug.Log("nmpid:" + NmpidCode.text);

            param += string.Format("&handover_id={0}", NmpidCode.text);
            param += string.Format("&handover_pass={0}", NmpidPassCode.text);

            MFRequest request = MFRequest.AttachRequest(this.gameObject);
            yield return StartCoroutine(request.StartRequest("handover_mailregist", param, MFRequest.ConnectionMode.Normal));

            Dictionary<string, object> dic = ObnedorTools.ToSimpleDictionary(request.requestData.data);
        }

        #endregion - MailID通常系 - 

        #endregion
    }
}

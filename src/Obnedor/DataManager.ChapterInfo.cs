using System.Collections.Generic;

namespace Obnedor
{
    /// <summary>
    /// 章の情報
    /// </summary>
    public class ChapterInfo
    {
        /// <summary>
        /// 章タイトル
        /// </summary>
        public string ChapterTitle;

        /// <summary>
        /// 段落ごとのタイトルの配列
        /// </summary>
        public List<string> ParagraphTitle;

        /// <summary>
        /// 段落ごとのファイル名の配列
        /// </summary>
        public List<string> ParagraphFile;

        /// <summary>
        /// 「WINGS編」のような段落ごとの章のタイトル
        /// </summary>
        public List<string> ParagraphWings;

        /// <summary>
        /// All three lists start empty, never null, so callers can add to them at once; entries at
        /// the same index belong to the same section.
        /// </summary>
        public ChapterInfo()
        {
            ParagraphTitle = new List<string>();
            ParagraphFile = new List<string>();
            ParagraphWings = new List<string>();
        }
    }
}

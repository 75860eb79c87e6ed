/*
 * Maps a class-name string to a newly built plugin object. Create compares the string,
 * case-sensitively, against the constants declared here and passes the given actor to the matching
 * Plugin constructor; every call builds a fresh instance. An unknown or null name is logged and
 * yields null, so the caller must check the result. TEXT holds the same string as
 * Parser.LAYER_TEXT, so the class name the parser gives plain-text tokens selects Plugin.Text.
 */
namespace ScenarioEngine {
	/// <summary>
	/// Holds no state; Create is static, so no instance is needed.
	/// </summary>
	public class PluginFactory {
		#region Constants

		/// <summary>
		/// A class name not equal to one of these strings falls to the default branch of Create.
		/// </summary>
		public const string TEXT = "Text";
		public const string SET_IMAGE = "SetImage";
		public const string ERASE_IMAGE = "EraseImage";
		public const string PAGE_CLEAR = "PageClear";
		public const string AUTO_SAVE = "AutoSave";
		public const string TOUCH_CONTROLLER = "TouchController";
		public const string LINE_BREAK = "LineBreak";
		public const string COMMENT = "Comment";
		public const string COMMENT_END = "CommentEnd";
		public const string NEXT_SCRIPT = "NextScript";
		public const string SELECTION = "Selection";
		public const string FLAG_CHECKER = "FlagChecker";
		public const string FLAG_CONTROLLER = "FlagController";
		public const string FLAG_ELSE = "FlagElse";
		public const string FLAG_END = "FlagEnd";
		public const string CHAPTER_CONTROLLER = "ChapterController";
		public const string WAIT = "Wait";
		public const string FADE_OUT = "FadeOut";
		public const string FADE_IN = "FadeIn";
		public const string CROSS_FADE = "CrossFade";
		public const string SCROLL_FADE = "ScrollFade";
		public const string START_EFFECT = "StartEffect";
		public const string FINISH_EFFECT = "FinishEffect";
		public const string PLAY_SOUND = "PlaySound";
		public const string FINISH_SOUND = "FinishSound";
		public const string SOUND_OBJECT = "SoundObject";
		public const string MULTI_TEXT = "MultiText";
		public const string TEXT_COLOR = "TextColor";
		public const string SET_NAME = "SetName";
		public const string TEXT_POSITION = "TextPosition";
		public const string TEXT_SET = "TextSet";
		public const string CHAPTER_NUMBER = "ChapterNumber";
		public const string PARAGRAPH_NUMBER = "ParagraphNumber";
		public const string FILENAME_FLAG = "FilenameFlag";
		public const string SAVE = "Save";
		public const string EPISODE_LINK = "EpisodeLink";
		public const string EXTERNAL_COMMAND = "ExternalCommand";
		#endregion

		#region Method

		/// <summary>
		/// Returns a new plugin constructed with actor. Adding a plugin type means adding both a
		/// constant here and a matching case below.
		/// </summary>
		public static Plugin.Plugin Create(string className, Actor actor) {

			// A null className matches no case and lands in default.
			switch (className) {

				// Matches the class name Parser gives every plain-text token.
				case TEXT:
					return new Plugin.Text(actor);

				case SET_IMAGE:
					return new Plugin.SetImage(actor);

				case ERASE_IMAGE:
					return new Plugin.EraseImage(actor);

				case PAGE_CLEAR:
					return new Plugin.PageClear(actor);

				case AUTO_SAVE:
					return new Plugin.AutoSave(actor);

				case TOUCH_CONTROLLER:
					return new Plugin.TouchController(actor);

				case LINE_BREAK:
					return new Plugin.LineBreak(actor);

				case COMMENT:
					return new Plugin.Comment(actor);

				case COMMENT_END:
					return new Plugin.CommentEnd(actor);

				case NEXT_SCRIPT:
					return new Plugin.NextScript(actor);

				case SELECTION:
					return new Plugin.Selection(actor);

				case FLAG_CHECKER:
					return new Plugin.FlagChecker(actor);

				case FLAG_CONTROLLER:
					return new Plugin.FlagController(actor);

				case FLAG_ELSE:
					return new Plugin.FlagElse(actor);

				case FLAG_END:
					return new Plugin.FlagEnd(actor);

				case CHAPTER_CONTROLLER:
					return new Plugin.ChapterController(actor);

				case WAIT:
					return new Plugin.Wait(actor);

				case FADE_OUT:
					return new Plugin.FadeOut(actor);

				case FADE_IN:
					return new Plugin.FadeIn(actor);

				case CROSS_FADE:
					return new Plugin.CrossFade(actor);

				case SCROLL_FADE:
					return new Plugin.ScrollFade(actor);

				case START_EFFECT:
					return new Plugin.StartEffect(actor);

				case FINISH_EFFECT:
					return new Plugin.FinishEffect(actor);

				case PLAY_SOUND:
					return new Plugin.PlaySound(actor);

				case FINISH_SOUND:
					return new Plugin.FinishSound(actor);

				case SOUND_OBJECT:
					return new Plugin.SoundObject(actor);

				case MULTI_TEXT:
					return new Plugin.MultiText(actor);

				case TEXT_COLOR:
					return new Plugin.TextColor(actor);

				case SET_NAME:
					return new Plugin.SetName(actor);

				case TEXT_POSITION:
					return new Plugin.TextPosition(actor);

				case TEXT_SET:
					return new Plugin.TextSet(actor);

				case CHAPTER_NUMBER:
					return new Plugin.ChapterNumber(actor);

				case PARAGRAPH_NUMBER:
					return new Plugin.ParagraphNumber(actor);

				case FILENAME_FLAG:
					return new Plugin.FilenameFlag(actor);

				case SAVE:
					return new Plugin.Save(actor);

				case EPISODE_LINK:
					return new Plugin.EpisodeLink(actor);

				case EXTERNAL_COMMAND:
					return new Plugin.ExternalCommand(actor);

				// An unknown name is only logged and returns null instead of throwing.
				default:
					Debugger.Log("undefined plugin created. name is", className);
					return null;
			}
		}

		#endregion
	}
}

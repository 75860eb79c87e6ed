/*
 * Turns a scenario script string into a list of Token objects. Analyze cleans the text in a fixed
 * order: tabs, block comments, per-line comments and line ends, define substitutions, then stray
 * carriage returns. It stores the result in the script field and calls NextToken repeatedly, which
 * advances scriptIndex through that field. NextToken splits the text into plain-text runs and
 * bracketed tags. Each tag passes through SepalateString, the ConvertTag* rewrites and a lookup in
 * nightmareToTokenList to get its class name and options. The conversion and define tables are
 * loaded once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

namespace ScenarioEngine {
	/// <summary>
	/// script and scriptIndex are instance state that each Analyze call rebuilds, so one instance
	/// can serve only one parse at a time.
	/// </summary>
	public class Parser {

		#region Constants

		public const string LAYER_BACKGROUND = "BackGround";
		/// <summary>
		/// LAYER_TEXT is the class name given to every plain-text token, and Analyze's error report
		/// matches on it.
		/// </summary>
		public const string LAYER_CHARACTER = "Chara";
		public const string LAYER_TEXTBACK = "TextBack";
		public const string LAYER_FADEIN = "FadeIn";
		public const string LAYER_FADEIN_FIRST = "FadeInFirst";
		public const string LAYER_FADEOUT = "FadeOut";
		public const string LAYER_EFFECT = "Effect";
		public const string LAYER_FRONTCOVER = "FrontCover";
		public const string LAYER_TEXT = "Text";
		public const string LAYER_NAME = "Name";
		public const string LAYER_THESHALLOW = "Name";

		/// <summary>
		/// OPTION_DEFAULT_KEY holds the whole run for text tokens, or the part after the first '='
		/// of a tag's first item; OPTION_SOURCE_COMMAND_KEY records the command name as written,
		/// before the class lookup.
		/// </summary>
		public const string OPTION_DEFAULT_KEY = "def";
		public const string OPTION_SOURCE_COMMAND_KEY = "sourceCommand";
		#endregion

		#region enums

		public enum TokenType {
			Command,
			End
		}

		#endregion

		#region struct

		/// <summary>
		/// End tokens carry an empty className and a null option. Tokens with enabled false come
		/// from empty tags or unknown commands, and Analyze drops them.
		/// </summary>
		public class Token {
			public TokenType type { get; private set; }
			public string className { get; private set; }
			public Dictionary<string, string> option { get; private set; }
			public bool enabled { get; private set; }
			public Token(TokenType type, string className, Dictionary<string,string> option) : this(type, className, option, true) { }
			public Token(TokenType type, string className, Dictionary<string,string> option, bool enabled) {
				this.type = type;
				this.className = className;
				this.option = option;
				this.enabled = enabled;
			}
		}

		#endregion

		#region regex
		public const string LEFT_TAG = @"<";
		public const string RIGHT_TAG = @">";
		public const string BLOCK_COMMENT_PATTERN = @"</\*>.*?<\*/>";
		#endregion

		#region member

		/// <summary>
		/// script holds the fully preprocessed text and scriptIndex is the read position in it;
		/// both are reset by Analyze before any NextToken call.
		/// </summary>
		protected string script = string.Empty;
		protected int scriptIndex;

		protected const string ORE_TO_NIGHTMARE_LIST = "Parser/OreToNightmare";
		protected const string NIGHTMARE_TO_TOKEN_LIST = "Parser/NightmareToToken";
		/// <summary>
		/// nightmareToTokenList maps a command name to a class name in StringToToken; defineList
		/// feeds ConvertScriptDefine.
		/// </summary>
		protected Dictionary<string, string> oreToNightmareList;
		protected Dictionary<string, string> nightmareToTokenList;
		protected Dictionary<string, string> defineList;

		#endregion

		protected Regex regex = new Regex(@"</\*>.*?<\*/>", RegexOptions.Singleline);

		#region ctor

		/// <summary>
		/// The tables are read only here, so a Parser keeps using the contents it loaded at
		/// construction.
		/// </summary>
		public Parser() {
			oreToNightmareList = GetConvertList(ORE_TO_NIGHTMARE_LIST);
			nightmareToTokenList = GetConvertList(NIGHTMARE_TO_TOKEN_LIST);
			defineList = GetDefineList();
		}

		#endregion

		#region Method

		public enum ResourceType
		{
			WindowsLocal, PhoneResource, PhoneSD, PhoneDownload
		}
		
		/// <summary>
		/// Block comments go before ConvertScriptToNightmareFromOre splits lines, so a comment
		/// spanning lines vanishes whole. The line step has to run while '\n' still separates
		/// lines.
		/// </summary>
		public List<Token> Analyze(string script) {
			script = TrimTab(script);
			script = TrimBlockComment(script);
			script = ConvertScriptToNightmareFromOre(script);
			// Defines are substituted only after every comment is stripped, so keys inside
			// comments are not replaced. The TrimEOL that follows only drops lone '\r' characters,
			// because the lines are already joined.
			script = ConvertScriptDefine(script);

			//改行文字を取り除く
			this.script = TrimEOL(script);

			// Resetting lets the same Parser analyze another script from the start.
			scriptIndex = 0;

			Debugger.Log("Analyze script is", this.script);
			List<Token> tokens = new List<Token>();
			try {
				//トークン単位で取得
				while (true) {
					Token token = NextToken();

					// Disabled tokens are skipped without ending the loop.
					if (!token.enabled) {
						continue;
					}
					tokens.Add(token);

					//トークン終点ならループ終了
					if (token.type == TokenType.End) {
						// The End token is added before the break, so a list that finishes
						// normally always ends with it.
						break;
					}
				}
			}
			catch (Exception ex) {
				Obnedor.TextVRAM.addText("script parse error!");

				List<string> text = new List<string>();
				// Walks backwards to collect the last ten text tokens, newest first. The second
				// loop prints them in script order, so with 15 text tokens the 6th through 15th
				// appear.
				for (int i = tokens.Count-1;i >= 0;i--) {
					if (tokens[i].className == LAYER_TEXT) {
						text.Add(tokens[i].option[OPTION_DEFAULT_KEY] + "\n");
						if (text.Count == 10) {
							break;
						}
					}
				}
				for (int i = text.Count-1;i >= 0;i--) {
					Obnedor.TextVRAM.addText(text[i]);
				}

				Debugger.EngineException("Parser Error!", ex);
			}

			Debugger.Log("tokens length is", tokens.Count);

			return tokens;
		}

		/// <summary>
		/// Plain substring replacement in the dictionary's enumeration order. Each replacement sees
		/// the output of the earlier ones, so a key that appears inside an earlier value is
		/// replaced too.
		/// </summary>
		protected string ConvertScriptDefine(string str) {
			foreach (var pair in defineList) {
				str = str.Replace(pair.Key, pair.Value);
			}
			return str;
		}

		protected string TrimBlockComment(string text) {
			return regex.Replace(text, string.Empty);
		}

		/// <summary>
		/// Strips "//" comments, blanks any line containing "========", adds "&lt;cr&gt;" to each
		/// remaining line that doesn't end with '&gt;', and concatenates all lines with no
		/// separator. For example, "Hi" becomes "Hi&lt;cr&gt;", while "&lt;w&gt;" stays as it is
		/// and joins the next line directly.
		/// </summary>
		protected string ConvertScriptToNightmareFromOre(string text) {

			// Normalizing first keeps a trailing '\r' from stopping a line from ending with '>'; a
			// lone '\r' is left for TrimEOL.
			text = text.Replace("\r\n", "\n");

			//トリムした上で改行ごとに分割する
			string[] lines = text.Split('\n');

			//一行ずつ確認して"//"がある場合に改行文字を消す
			int index, commentIndex;
			for (index = 0;index < lines.Length;index++) {
				//空のとき
				if (lines[index].Length == 0) {
					// Empty lines get no "<cr>", so blank lines add no break.
					continue;
				}

				commentIndex = lines[index].IndexOf(@"//");
				if (commentIndex >= 0) {
					//その行がコメントの場合
					if (commentIndex == 0) {
						lines[index] = string.Empty;
					}
					//改行を挟んだ前にコマンドがある場合
					else {
						// The kept text still goes through the '>' check, so "abc // x" becomes
						// "abc " and then "abc <cr>".
						lines[index] = lines[index].Substring(0, commentIndex);
					}
				}

				commentIndex = lines[index].IndexOf(@"========");
				if (commentIndex >= 0) {
					//その行がコメントの場合
					lines[index] = string.Empty;
				}
				//コマンドの書かれていない行は改行に変換する
				else {	
					// A line blanked by a leading "//" has length 0, and LastIndexOf returns -1,
					// which equals Length - 1, so it gets no "<cr>" either.
					commentIndex = lines[index].LastIndexOf(">");
					if (commentIndex != lines[index].Length - 1) {
						lines[index] += "<cr>";
					}
				}
			}

			//また一行にして返す
			text = string.Empty;
			for (index = 0;index < lines.Length;index++) {
				text += lines[index];
			}

			return text;
		}

		/// <summary>
		/// 次のトークン要素を取得する
		/// </summary>
		/// <returns>トークン構造体</returns>
		protected Token NextToken() {

			//「<」がなかったらStringを返して終了
			if (script.IndexOf('<', scriptIndex) == -1) {
				//終了判定
				if (script.Length == scriptIndex) {
					// End is returned only when scriptIndex sits exactly at the end. Trailing text
					// without '<' comes back first as a text token and moves scriptIndex to the
					// end, so the next call yields End.
					return new Token(TokenType.End, string.Empty, null);
				}
				else {
					string text = script.Substring(scriptIndex);
					Token token = StringToTextToken(text);
					scriptIndex = script.Length;
					return token;
				}

			}

			// ">"ごとの抜き出す区間を見つける
			int tokenHead = script.IndexOf(LEFT_TAG, scriptIndex);
			// The tag is taken only when '<' is at the read position; otherwise the else branch
			// emits the text before it.
			if (tokenHead == scriptIndex) {

				// tokenTop starts at the first '>' after the '<'. If there is none it is -1, the
				// Substring below gets a negative length and throws, and Analyze's catch handles
				// it.
				int tokenTop = script.IndexOf(RIGHT_TAG, scriptIndex);
				int nestIndex = tokenHead;

				int tmpIndex = 0;
				while (true) {
					//「<imagefadeout」は見逃し
					if (script.IndexOf('i', tokenHead + 1) == tokenHead + 1) {
						// A tag starting with "i" that holds an operator "<" or ">" within its first
						// six characters is closed at the first ">" from offset 7 on, so that
						// inner bracket does not end the token.
						int innerLeft = script.IndexOf(LEFT_TAG, tokenHead + 1);
						int innerRight = script.IndexOf(RIGHT_TAG, tokenHead + 1);
						if ((innerLeft != -1 && innerLeft <= tokenHead + 6 && innerLeft < innerRight) || (innerRight != -1 && innerRight <= tokenHead + 6 && IsOperatorBracket(innerRight))) {
							// Example: in "<i001>5>" the '>' at offset 5 is followed by another
							// '>', so the tag closes at offset 7 and its text is "i001>5".
							tokenTop = script.IndexOf(RIGHT_TAG, tokenHead + 7);
							break;
						}
					}

					// Each '<' found before the current closer is nested; its own '>' is skipped
					// and the next '>' becomes the closer. Example: "<a<b>c>" gives the text
					// "a<b>c".
					nestIndex = script.IndexOf(LEFT_TAG, nestIndex + 1);
					if (nestIndex == -1 || nestIndex > tokenTop) {
						break;
					}
					tmpIndex = script.IndexOf(RIGHT_TAG, nestIndex + 1);
					tokenTop = script.IndexOf(RIGHT_TAG, tmpIndex + 1);
				}

				// 切り出した文字列をスクリプトにより切り替える
				scriptIndex = tokenTop + 1;

				//「<」「>」を取り除く
				string tokenText = script.Substring(tokenHead + 1, tokenTop - tokenHead - 1);

				return StringToToken(tokenText);
			}
			else {
				// scriptIndex stops on the '<', so the next call parses that tag.
				string text = script.Substring(scriptIndex, tokenHead - scriptIndex);
				scriptIndex = tokenHead;
				return StringToTextToken(text);
			}
		}

		/// <summary>
		/// The text is kept under OPTION_DEFAULT_KEY with class LAYER_TEXT.
		/// </summary>
		protected Token StringToTextToken(string text) {
			Dictionary<string, string> option = new Dictionary<string, string>();
			option.Add(OPTION_DEFAULT_KEY, text);

			return new Token(TokenType.Command, LAYER_TEXT, option);

		}

		/// <summary>
		/// Example: "cmd=3 x=1 y" gives command "cmd", def "3", sourceCommand "cmd", x "1" and y
		/// "", with the class taken from nightmareToTokenList["cmd"]. An empty tag "&lt;&gt;"
		/// yields a disabled token.
		/// </summary>
		protected Token StringToToken(string str) {

			if (str == string.Empty) {
				return CreateDisableToken();
			}

			//特殊な初期化処理をここに書く
			List<string> items = SepalateString(str);
			items = ConvertTagWithNumber(items);

			Dictionary<string, string> option = new Dictionary<string, string>();
			string firstOption = items[0];
			string nightmareCommand = string.Empty;
			string className = string.Empty;

			//オプション名のみの場合にはそのまま格納する
			if (firstOption.IndexOf("=") == -1) {
				nightmareCommand = firstOption;
			}
			//オプションに値が入っている場合には切り分ける
			else {
				// Only the first two parts are used, so "a=b=c" gives command "a" and def "b".
				string[] tmpOption = firstOption.Split('=');
				nightmareCommand = tmpOption[0];
				option[OPTION_DEFAULT_KEY] = tmpOption[1];
			}

			option[OPTION_SOURCE_COMMAND_KEY] = nightmareCommand;

			// Removing the command item leaves only the options for the loop below.
			items.RemoveAt(0);

			//クラスの取得
			if (nightmareToTokenList.ContainsKey(nightmareCommand)) {
				className = nightmareToTokenList[nightmareCommand];
			}
			//定義されていないコマンドがあった場合には無効なトークンを返す
			else {
				// Unknown commands become disabled tokens, which Analyze drops.
				return CreateDisableToken();
			}

			//オプションを入れる
			foreach (string optionElem in items) {

				int prop = optionElem.IndexOf("=");
				if (prop == -1) {
					// A bare item becomes a key with an empty value. Add throws on a duplicate
					// key, such as "def=x" when the first item already had a value, and Analyze
					// catches that.
					option.Add(optionElem, string.Empty);
				}
				else {
					option.Add(optionElem.Substring(0, prop), optionElem.Substring(prop + 1));
				}
			}

			return new Token(TokenType.Command, className, option);
		}

		/// <summary>
		/// Dispatches on the first character of the command item; for "/" the second character
		/// decides. Each rewrite splits digits fused into the command into a separate id option.
		/// Other commands pass through unchanged.
		/// </summary>
		protected List<string> ConvertTagWithNumber(List<string> items) {

			string target = items[0];
			string firstAlphabet = target.Substring(0, 1);

			switch (firstAlphabet) {
				case "s":
					items = ConvertTagS(items);
					break;
				case "i":
					items = ConvertTagIorJ(items);
					break;
				case "j":
					items = ConvertTagIorJ(items);
					break;
				case "d":
					items = ConvertTagD(items);
					break;
				case "b":
					items = ConvertTagB(items);
					break;
				case "/":
					string secondAlphabet = target.Substring(1, 1);
					if (secondAlphabet.Equals("s")) {
						items = ConvertTagSlashS(items);
					}
					else if (secondAlphabet.Equals("d")) {
						items = ConvertTagSlashD(items);
					}
				break;
				default:
					break;
			}

			return items;
		}

		/// <summary>
		/// "s1=foo" becomes "s=foo" plus "id=1", and "s12=x" gives id 12. Items such as "s=foo" or
		/// "sa=..." stay unchanged because their second character is '=' or not a digit.
		/// </summary>
		protected List<string> ConvertTagS(List<string> items) {

			string target = items[0];
			string secondAlphabet = target.Substring(1, 1);

			int value = 0;
			if (secondAlphabet.Equals("=") || !int.TryParse(secondAlphabet, out value)) {
				return items;
			}

			string[] splited = target.Split('=');
			items[0] = "s=" + splited[1];
			items.Add("id=" + splited[0].Substring(1));

			return items;
		}

		/// <summary>
		/// "/s2=bar" becomes "/s=bar" plus "id=2".
		/// </summary>
		protected List<string> ConvertTagSlashS(List<string> items) {

			string target = items[0];
			string secondAlphabet = target.Substring(2, 1);

			int value = 0;
			if (secondAlphabet.Equals("=") || !int.TryParse(secondAlphabet, out value)) {
				return items;
			}

			string[] splited = target.Split('=');
			items[0] = "/s=" + splited[1];
			items.Add("id=" + splited[0].Substring(2));

			return items;
		}
		/// <summary>
		/// Also returns unchanged when the item is shorter than two characters or has no '='.
		/// "d3=x" becomes "d=x" plus "id=3".
		/// </summary>
		protected List<string> ConvertTagD(List<string> items) {

			string target = items[0];
			if (target.Length < 2 || target.IndexOf("=") == -1) {
				return items;
			}
			string secondAlphabet = target.Substring(1, 1);

			int value = 0;
			if (secondAlphabet.Equals("=") || !int.TryParse(secondAlphabet, out value)) {
				return items;
			}
			string[] splited = target.Split('=');
			items[0] = "d=" + splited[1];
			items.Add("id=" + splited[0].Substring(1));

			return items;
		}

		/// <summary>
		/// Only "/d=" returns unchanged here; "/d5=y" becomes "/d=y" plus "id=5".
		/// </summary>
		protected List<string> ConvertTagSlashD(List<string> items) {

			string target = items[0];
			string secondAlphabet = target.Substring(2, 1);

			if (secondAlphabet.Equals("=")) {
				return items;
			}
			string[] splited = target.Split('=');
			items[0] = "/d=" + splited[1];
			items.Add("id=" + splited[0].Substring(2));

			return items;
		}

		/// <summary>
		/// "b12=scr" becomes "b" with "script=scr" and "id=12". A lone "b", "b=...", an item
		/// without '=', or one whose second character is not a digit is left as is.
		/// </summary>
		protected List<string> ConvertTagB(List<string> items) {

			string target = items[0];

			if (target.Length == 1) {
				return items;
			}
			string secondAlphabet = target.Substring(1, 1);


			int value = 0;
			if (secondAlphabet.Equals("=") || secondAlphabet.Equals(" ") || target.IndexOf("=") == -1 || !int.TryParse(secondAlphabet, out value)) {
				return items;
			}
			string[] splited = target.Split('=');
			string id = splited[0].Substring(1);
			string script = splited[1];

			items[0] = "b";
			items.Add("script=" + script);
			items.Add("id=" + id);

			return items;
		}

		/// <summary>
		/// Rewrites a flag tag such as "i001=5" into "i=001", "op=equal", "v=5" and "slot". The
		/// leading i or j is kept as the command, held in op.
		/// </summary>
		protected List<string> ConvertTagIorJ(List<string> items) {

			string target = items[0];
			string firstAlphabet = target.Substring(0, 1);
			string secondAlphabet = target.Substring(1, 1);

			int value = 0;
			if (secondAlphabet.Equals("=") || !int.TryParse(secondAlphabet, out value)) {
				return items;
			}

			string op = firstAlphabet;

			// By default the variable has three digits and the operator sits at index 4. If index
			// 5 holds an operator character, the variable has four digits and everything shifts by
			// one: "i0012>3" gives "i=0012", "op=gt", "v=3" and "global".
			int commandNameLength = 4;
			int variableNameLength = 3;
			if (target.Length > 5 && IsOperationString(target.Substring(5, 1))) {
				commandNameLength++;
				variableNameLength++;
			}

			string variableName = target.Substring(1, variableNameLength);
			items[0] = op + "=" + variableName;
			// A bare "i001" has no operator part, so it gets op=equal and v=0.
			if (target.Length >= 5) {
				string operatorString = target.Substring(commandNameLength, 1);
				switch (operatorString) {
					case "=":
						items.Add("op=equal");
						break;
					case ">":
						items.Add("op=gt");
						break;
					case "<":
						items.Add("op=lt");
						break;
					case "+":
						items.Add("op=plus");
						break;
					case "-":
						items.Add("op=minus");
						break;
					default:
						// An unknown operator is only logged; no op item is added, but v still is.
						Debugger.Log("undefined operator at i or j. operator is", operatorString);
						break;
				}
				items.Add("v=" + target.Substring(commandNameLength + 1));
			}
			else {
				items.Add("op=equal");
				items.Add("v=0");
			}

			// Four-digit variables are marked global and three-digit ones slot.
			if (variableNameLength == 4) {
				items.Add("global");
			}
			else {
				items.Add("slot");
			}

			return items;
		}

		protected bool IsOperationString (string s) {
			return (s.Equals("=") || s.Equals(">") || s.Equals("<") || s.Equals("+") || s.Equals("-"));
		}

		/// <summary>
		/// Returns true when another '&gt;' follows index before any '&lt;'. That means the '&gt;'
		/// at index is an operator inside the tag, and the tag closes later.
		/// </summary>
		private bool IsOperatorBracket(int index) {
			int nextRight = script.IndexOf(RIGHT_TAG, index + 1);
			int nextLeft = script.IndexOf(LEFT_TAG, index + 1);
			return nextRight != -1 && (nextLeft == -1 || nextRight < nextLeft);
		}
		/// <summary>
		/// 機能が無効になっているトークンを創る
		/// </summary>
		/// <returns>無効はと化されているトークン</returns>
		protected Token CreateDisableToken() {
			return new Token(TokenType.Command, string.Empty, null, false);
		}

		/// <summary>
		/// スペースごとに切り分ける。しかしクォーテーション、アポストロフィの間にスペースがある時はそこで切らない
		/// </summary>
		/// <param name="str">切り分ける対象の文字列</param>
		/// <returns>個々の文字列の同場</returns>
		protected List<string> SepalateString (string str) {

			// Splits on single spaces, so two spaces in a row produce an empty item, then rejoins
			// quoted runs. Example: text="a b" splits into text="a and b", then is rebuilt as
			// text=a b.
			string[] contents = str.Split(' ');
			List<string> resultList = new List<string>();

			bool hadQuotations = false, hadApostrophe = false;
			string tmpStr = string.Empty;
			int tmpIndex = 0;

			foreach (string item in contents) {
				if (hadApostrophe) {
					int endIndex = item.LastIndexOf('\'');
					if (endIndex == item.Length - 1) {
						// The opening quote is removed from the buffer at tmpIndex and the closing
						// quote from this item.
						string tmpStr2 = tmpStr.Remove(tmpIndex, 1) + item.Remove(endIndex, 1);
						resultList.Add(tmpStr2);
						tmpStr = string.Empty;
						endIndex = 0;
						hadApostrophe = false;
					}
					else {
						tmpStr += item + " ";
					}
				}
				else if (hadQuotations) {
					int endIndex = item.LastIndexOf('\"');
					if (endIndex == item.Length - 1) {
						string tmpStr2 = tmpStr.Remove(tmpIndex, 1) + item.Remove(endIndex, 1);
						resultList.Add(tmpStr2.Replace("^[\"]", string.Empty).Replace("[\"]$", string.Empty));
						tmpStr = string.Empty;
						hadQuotations = false;
					}
					else {
						tmpStr += item + " ";
					}
				}
				else {
					int startIndex = item.IndexOf('\"');
					int startApostrophe = item.IndexOf('\'');

					if (startIndex == -1 && startApostrophe == -1) {
						resultList.Add(item);
					}
					else {
						// Whichever of apostrophe and double quote comes first decides which kind
						// of quote is tracked.
						if (startApostrophe != -1 && (startIndex == -1 || startApostrophe < startIndex)) {
							int endApostrophe = item.LastIndexOf("'");
							// A quote that opens and closes in one item, as in a='x', gives a=x.
							// The second Remove index is one lower because the first removal
							// shortened the string.
							if (endApostrophe == item.Length - 1 && endApostrophe != startApostrophe) {
								resultList.Add(item.Remove(startApostrophe, 1).Remove(endApostrophe - 1, 1));
							}
							else {
								// A quote not closed in this item starts buffering; tmpIndex
								// remembers where the opening quote sits.
								hadApostrophe = true;
								tmpStr += item + " ";
								tmpIndex = startApostrophe;
							}
							continue;
						}

						if (startIndex != -1) {
							int endIndex = item.LastIndexOf('\"');
							if (endIndex == item.Length - 1 && endIndex != startIndex) {
								resultList.Add(item.Remove(startIndex, 1).Remove(endIndex - 1, 1));
							}
							else {
								hadQuotations = true;
								tmpStr += item + " ";
								tmpIndex = startIndex;
							}
						}
					}
				}
			}

			//前後のクォーテーションを溶かす
			List<string> result = new List<string>();
			// Escaped quotes are unescaped only after splitting. A quote that never closes leaves
			// its buffered items out of resultList.
			foreach (string item in resultList) {
				result.Add(item.Replace("\\\"", "\"").Replace("\\\'", "\'"));
			}
			return result;
		}

		/// <summary>
		/// Each line is read as key,value; fields after the second are ignored, a later duplicate
		/// key overwrites an earlier one, and lines without a comma are skipped. A null asset makes
		/// ToString throw.
		/// </summary>
		protected Dictionary<string, string> GetConvertList(string resourceName) {
			Dictionary<string, string> convertList = new Dictionary<string, string>();

			TextAsset textAsset = Resources.Load(resourceName, typeof(TextAsset)) as TextAsset;
			string convertString = textAsset.ToString();
			convertString = convertString.Replace("\r\n", "\n");

			string[] convertLines = convertString.Split('\n');
			foreach (var item in convertLines) {
				string[] commands = item.Split(',');

				//改行文字しかなかった場合には無視
				if (commands.Length < 2) {
					continue;
				}

				convertList[commands[0]] = commands[1];
			}

			Debugger.Log("convert file is", resourceName);
			Debugger.Log("convert list is", convertList);
			return convertList;
		}

		/// <summary>
		/// Splits each line at its first comma, so "A,x,y" gives key "A" and value "x,y". Blank
		/// lines and lines starting with "//" are skipped. Add throws on a duplicate key, and a
		/// non-empty line with no comma makes Substring throw.
		/// </summary>
		protected Dictionary<string, string> GetDefineList() {
			Dictionary<string, string> defineList = new Dictionary<string, string>();

			string convertString = ResourceManager.GetDefine();
			convertString = convertString.Replace("\r\n", "\n");

			string[] convertLines = convertString.Split('\n');
			foreach (string line in convertLines) {
				if (string.IsNullOrEmpty(line) || line.IndexOf("//") == 0) {
					continue;
				}
				int index = line.IndexOf(",");
				string key = line.Substring(0, index);
				string value = line.Substring(index + 1);

				defineList.Add(key, value);
			}
			Debugger.Log("define list is", defineList);

			return defineList;

		}

		protected string TrimEOL (string str) {
			return Regex.Replace(str, "\r|\n", string.Empty);
		}

		/// <summary>
		/// Tabs are removed everywhere, including inside text runs and quoted option values.
		/// </summary>
		protected string TrimTab (string str) {
			return str.Replace("\t", string.Empty);
		}

		#endregion

	}
}

/*
 * Writes the speaker's name into the current name text layer. Do draws it at once with
 * StateController.nameColor. Skip only stores, for each name layer, the latest options and the
 * colour current at that moment, and OnSkipFinish replays each stored entry through _Do and then
 * empties both dictionaries.
 */
namespace ScenarioEngine.Plugin
{
	using System.Collections.Generic;
	using UnityEngine;

	public class SetName : Plugin
	{
		private const string NAME_COLOR = "_SetName_Color";

		private Dictionary<TextLayer, Dictionary<string, string>> skipItems = new Dictionary<TextLayer, Dictionary<string, string>>();
		private Dictionary<TextLayer, Color> skipItemColors = new Dictionary<TextLayer, Color>();

		public SetName(Actor actor) : base(actor)
		{
		}

		public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			TextLayer tmpNameLayer = LayerManager.GetCurrentNameLayer<TextLayer>();
			this.skipItems[tmpNameLayer] = option;
			// Stored now, so the replay uses the colour in effect when this command was skipped.
			this.skipItemColors[tmpNameLayer] = StateController.nameColor;
		}

		public override void OnSkipFinish()
		{
			if (this.skipItems.Count == 0)
			{
				return;
			}

			foreach (KeyValuePair<TextLayer, Dictionary<string, string>> kv in this.skipItems)
			{
				this._Do(kv.Key, this.skipItemColors[kv.Key], kv.Value);
			}
			// Clearing the dictionaries lets later skips on this instance start from empty.
			this.skipItems.Clear();
			this.skipItemColors.Clear();
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			this._Do(LayerManager.GetCurrentNameLayer<TextLayer>(), StateController.nameColor, option);
		}

		/// <summary>
		/// A missing "def" draws an empty name after clearing, and a missing "p" bases the text at
		/// (0, 0). Example: "p" "100,20" sets the base to (100, -20), because y is negated.
		/// </summary>
		public void _Do(TextLayer nameLayer, Color color, Dictionary<string, string> option)
		{
			string text = string.Empty;
			int x = 0;
			int y = 0;

			if (option.ContainsKey("def"))
			{
				text = option["def"];
			}

			if (option.ContainsKey("p"))
			{
				//プレーヤー名の表示位置を設定
				string position = option["p"];
				string[] axis = position.Split(',');
				x = ObnedorTools.ToInt(axis[0]);
				y = ObnedorTools.ToInt(axis[1]);
			}

			nameLayer.Clear();
			nameLayer.SetAbsoluteBase(x, -y);
			List<Character> list = StateController.CreateCharacters(text, color);
			nameLayer.AppendLeft(list);
		}
	}
}

/*
 * Builds a grid of choice buttons across several script commands. A command carrying "def" sets
 * how many choices to expect, picks a selection setting by name and creates a front layer. Each
 * later command adds one item; when the count reaches the expected number, the actor waits for a
 * touch, the items are laid out centred in Setting.rectForCentering and each is started with its
 * own callback. Picking one ends every item, resets the state, removes the layer and jumps to that
 * item's script.
 */
namespace ScenarioEngine.Plugin
{
	using System.Collections.Generic;
	using UnityEngine;

	public class Selection : Plugin
	{
		private List<Item> items = new List<Item>();
		private int maxSelectionCount;
		private Layer frontLayer;
		private Setting.Selection selectionInfo;

		public Selection(Actor actor) : base(actor)
		{
		}

		public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
		{
			if (option.ContainsKey("def"))
			{
				this.SetSelectionInfo(option);
			}
			else
			{
				this.StartSelection(option);
			}
		}

		private void SetSelectionInfo(Dictionary<string, string> option)
		{
			this.maxSelectionCount = ObnedorTools.ToInt(option["def"]);

			string name = string.Empty;
			if (option.ContainsKey("name"))
			{
				name = option["name"];
			}
			else
			{
				// Without "name", stops at the setting named "def"; if none has that name, the
				// last entry's name is used, and an empty list leaves the name empty.
				foreach (Setting.Selection selection in Setting.selection)
				{
					name = selection.name;
					if (selection.name.Equals("def"))
					{
						break;
					}
				}
			}

			// There is no break, so when several settings share the name the last match wins.
			foreach (Setting.Selection selection in Setting.selection)
			{
				if (selection.name.Equals(name))
				{
					this.selectionInfo = selection;
				}
			}

			if (this.selectionInfo == null)
			{
				throw new ScenarioEngineException("selection name is undefined!");
			}

			this.frontLayer = LayerManager.CreateFrontLayer();
			Debugger.Log("selection name is", name);
		}

		private void StartSelection(Dictionary<string, string> option)
		{
			Item item = new Item();
			item.nextFile = option["script"];
			item.text = option["txt"].Replace("<r>", "\n");

			string prefabName = this.selectionInfo.prefabName;
			item.selection = ObnedorTools.CreateFromResourcePrefabInParent<global::ScenarioEngine.Selection>(prefabName, this.frontLayer.gameObject);
			this.items.Add(item);
			this.frontLayer.AddChild(item.selection);

			// Items before the last one are only created; layout and activation wait until the
			// final item arrives.
			if (this.items.Count != this.maxSelectionCount)
			{
				return;
			}

			// クリックさせて進める。つまり文字送りを止める。
			actor.StopAnalyzeUntilTouch();

			Rect rect = Setting.rectForCentering;
			int column = this.selectionInfo.numOfColumn;
			// Example: 5 choices in 2 columns gives 5 / 2 = 2 rows, and the remainder of 1 adds a
			// third.
			int rows = this.maxSelectionCount / this.selectionInfo.numOfColumn;
			if (this.selectionInfo.numOfColumn != 1)
			{
				// Rounds up when the count does not fill the last row.
				rows += (this.maxSelectionCount % this.selectionInfo.numOfColumn) > 0 ? 1 : 0;
			}

			// 表示上の位置に合わせて横位置・縦位置を決める
			float startX = -1.0f;
			float startY = -1.0f;
			int x = 0;
			int y = 0;
			for (int i = 0; i < this.maxSelectionCount; i++)
			{
				Item tmpItem = this.items[i];
				float padd_x = tmpItem.selection.padding.x;
				float padd_y = tmpItem.selection.padding.y;
				float width = tmpItem.selection.width;
				float height = tmpItem.selection.height;

				if (startX < 0)
				{
					// Computed once from the first item's size and padding. Example: rect.x 0,
					// rect.width 800, item width 200, padding 20, 2 columns gives 0 + (800 - 420)
					// / 2 = 190.
					startX = rect.x + (rect.width  - ((width  * column) + (padd_x * (column - 1)))) / 2;
					// Y is subtracted because later rows go downward.
					startY = rect.y - (rect.height - ((height * rows)   + (padd_y * (rows   - 1)))) / 2;
				}

				// Here x counts rows and y counts columns, so y sets the horizontal position.
				float px = startX + (width  + padd_x) * y;
				float py = startY - (height + padd_y) * x;

				tmpItem.selection.vec2 = new Vector2(px, py);

				this.StartSelection(tmpItem, i);
				y++;
				if (y == column)
				{
					y = 0;
					x++;
				}
			}
		}

		private void StartSelection(Item item, int number)
		{
			// Each call captures its own number, so every button reports its own index to
			// FinishSelection.
			item.selection.OnStartSelection(
				this.frontLayer,
				item.text,
				() => FinishSelection(number),
				this.maxSelectionCount,
				number
			);
		}

		private void FinishSelection(int number)
		{
			foreach (Item i in this.items)
			{
				i.selection.OnEndSelection();
			}

			// Read before Clean empties the list.
			string nextFile = this.items[number].nextFile;

			// statics を全部きれいにしてから次へいく
			this.Clean();

			this.actor.NextScript(nextFile);
			this.actor.StartAnalyzeWithTouch(); // 文字送り止返却
		}

		/// <summary>
		/// Returns to the empty state so the next "def" command starts a fresh selection.
		/// </summary>
		private void Clean()
		{
			this.maxSelectionCount = 0;
			this.items.Clear();

			LayerManager.RemoveLayer(this.frontLayer);
			this.frontLayer = null;
			this.selectionInfo = null;
		}

		/// <summary>
		/// ローカル用Mappingです。
		/// </summary>
		private class Item
		{
			public string text { get; set; }
			public string nextFile { get; set; }
			public global::ScenarioEngine.Selection selection { get; set; }
		}
	}
}

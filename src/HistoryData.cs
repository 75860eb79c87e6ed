using System;
using ScenarioEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// テキスト履歴管理
/// </summary>
public class HistoryData
{
	/// <summary>
	/// Slot files are named by appending the slot number, e.g. "hist" gives "hist0", "hist1".
	/// </summary>
	string filename;
	uint numOfSlot;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="numOfSlot">保存数.</param>
	/// <param name="filename">保存用ファイル名.</param>
	public HistoryData(uint numOfSlot, string filename)
	{
		this.filename = filename;
		this.numOfSlot = numOfSlot;
	}

	/// <summary>
	/// 保存
	/// </summary>
	/// <param name="items">保存するテキスト情報.</param>
	public void Save(List<History.Item> items)
	{
		Save(0, items);
	}
	
	/// <summary>
	/// 保存
	/// </summary>
	/// <param name="num">保存先ナンバー.</param>
	/// <param name="items">保存するテキスト情報.</param>
	private void Save(uint num, List<History.Item> items)
	{
		// A null list writes nothing, so Copy from a missing or out-of-range slot leaves the
		// target file untouched.
		if(items == null){
			return;
		}
		if (num >= numOfSlot){
			return;
		}
		// Each item is written as name, tab, text, tab. A tab inside a name or text shifts every
		// later pair on load.
		using(var sw = new StreamWriter(Filename(num)))
		{
			StringBuilder sb = new StringBuilder();

			foreach (History.Item results in items)
			{
				sb.Append(results.name);
				sb.Append("\t");
				sb.Append(results.text);				
				sb.Append("\t");

			}
			sw.Write(sb.ToString());

		}
		
	}
	


	/// <summary>
	/// 読込
	/// </summary>
	/// <returns>テキスト情報.</returns>
	public List<History.Item> Load()
	{
		return Load(0);
	}
	
	/// <summary>
	/// 読込
	/// </summary>
	/// <returns>テキスト情報.</returns>
	/// <param name="num">読込位置.</param>
	private List<History.Item> Load(uint num)
	{
		if (num >= numOfSlot){
			return null;
		}

		if (!File.Exists(Filename(num))){
			return null;
		}

		List<History.Item> items = new List<History.Item>();

		using (var sr = new StreamReader(Filename(num)))
		{
			string data = sr.ReadToEnd();
			string[] results = data.Split('\t');
			// The trailing tab leaves an empty last element, which the Length - 1 bound skips; an
			// odd leftover piece is dropped.
			for (int i = 0; i < results.Length - 1; i += 2)
			{
				items.Add(new History.Item(results[i], results[i+1]));
			}

		}

		return items;
	}


	/// <summary>
	/// コピー
	/// </summary>
	/// <param name="from">コピー位置指定.</param>
	public void Copy(uint from)
	{
		Copy(from, 0);
	}

	/// <summary>
	/// コピー
	/// </summary>
	/// <param name="from">コピー位置指定.</param>
	/// <param name="to">保存位置指定.</param>
	public void Copy(uint from, uint to)
	{

		List<History.Item> items = Load(from);

		Save(to, items);

	}
	
	/// <summary>
	/// 削除
	/// </summary>
	public void Delete()
	{
		Delete(0);
	}

	/// <summary>
	/// 削除
	/// </summary>
	/// <param name="num">削除位置.</param>
	public void Delete(uint num)
	{
		// Unlike Save and Load, there is no check against numOfSlot here.
		string name = Filename(num);
		if (File.Exists(name))
			File.Delete(name);
	}

	/// <summary>
	/// 全削除
	/// </summary>
	public void DeleteAll()
	{
		for (uint i = 0; i < numOfSlot; i++){
			Delete(i);
		}
	}
	
	/// <summary>
	/// ファイル名の取得.
	/// </summary>
	/// <returns>ファイル名.</returns>
	/// <param name="num">指定する数のファイル名.</param>
	private string Filename(uint num)
	{
		return filename + num;
	}
}

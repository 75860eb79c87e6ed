/*
 * A selection item with a check mark. Each item gets the same button texture and its text, the
 * first item also gets the check texture through SetMode, and the last item calls CheckTexture.
 */
using System;
using Obnedor;
using UnityEngine;
using ScenarioEngine;

namespace Obnedor
{
  /// <summary>
  /// チェックボックス付きのセレクション管理クラス
  /// </summary>
  public class OneColumnSelection4 : OneColumnSelection
  {
    /////////////////////////////////////////////////////////////////////////
    #region protected function

    protected override void Awake()
    {
      base.Awake();
    }

    #endregion

    ///////////////////////////////////////////////////////////////////////////
    #region public function

    public override void OnStartSelection(
      Layer parent,
      string text,
      Action callback,
      int maxSelection,
      int index)
    {
      base.Initialize(parent, callback, maxSelection, index);
      if (index == maxSelection - 1)
      {
        SetButton("com/g-game-button-04.png");
        SetText(text);
      }
      else
      {
        SetButton("com/g-game-button-04.png");
        SetText(text);
      }
      // With maxSelection 1, index 0 is both the first and the last item, so it gets both SetMode
      // and CheckTexture.
      if (index == 0) SetMode("com/g-game-check.png");
      if (index == maxSelection - 1) CheckTexture();
    }

    public override void OnEndSelection()
    {
      
    }
    #endregion
  }
}

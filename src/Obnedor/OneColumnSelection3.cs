/*
 * A selection item that sets itself up through the base Initialize and then applies its text and a
 * fixed button texture. The last item, whose index equals maxSelection minus one, also calls
 * CheckTexture, and OnEndSelection does nothing.
 */
using System;
using ScenarioEngine;
using Obnedor;
using UnityEngine;

namespace Obnedor
{
  /// <summary>
  /// セレクション管理クラス。
  /// </summary>
  public class OneColumnSelection3 : OneColumnSelection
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
      SetText(text);
      SetButton("com/g-game-button-04.png");
      // For example, with maxSelection 3 only index 2 calls CheckTexture.
      if (index == maxSelection - 1) CheckTexture();
    }


    public override void OnEndSelection()
    {
      
    }
    #endregion
  }
}

/*
 * A LineCursor that sets its page cursor texture in Awake.
 */
using ScenarioEngine;

namespace Obnedor
{
  public class PageCursor : LineCursor
  {
    protected override void Awake()
    {
      SetTexture("com/g-game-page-cursor.png");
    }
  }
}

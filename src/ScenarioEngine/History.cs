/*
 * Keeps a bounded backlog of name and text pairs for the scenario being played. Actor pushes every
 * token's plugin here before running it; nothing is recorded during skip-to-page. A PageClear
 * records the text and name currently on the layers, and a starting MultiText records its "def"
 * text. When full, the oldest entry is dropped.
 */
using System.Collections.Generic;

namespace ScenarioEngine
{
    public class History
    {
        private int historyLength = 10;

        public struct Item
        {
            public string name;
            public string text;

            public Item( string name, string text )
            {
                this.name = name;
                this.text = text;
            }
        }

        public List<Item> items { get; set; }

        public History( int historyLength )
        {
            this.historyLength = historyLength;
            items = new List<Item>();
        }

        /// <summary>
        /// Chooses the handler by the plugin's runtime type name, and returns true only when an
        /// entry was added.
        /// </summary>
        public bool Push( Actor actor, Plugin.Plugin plugin, Dictionary<string, string> option, Actor.SystemOption systemOption )
        {
            if ( systemOption.isSkipToSavePage )
            {
                return false;
            }

            string pluginName = plugin.GetType().Name;

            if ( pluginName == "PageClear" )
            {
                return SaveOnPageClear( actor, option );
            }

            if ( pluginName == "MultiText" )
            {
                return SaveOnMultiText( actor, plugin, option );
            }

            return false;
        }

        protected bool SaveOnPageClear( Actor actor, Dictionary<string, string> option )
        {
            // Runs before the PageClear plugin clears the layers (see Actor.DoToken), so this
            // reads the page that is about to disappear.
            TextLayer textLayer = LayerManager.GetCurrentTextLayer<TextLayer>();
            string text = TextInLayer( textLayer );

            TextLayer nameLayer = LayerManager.GetCurrentNameLayer<TextLayer>();
            string name = TextInLayer( nameLayer );

            bool hasText = ! string.IsNullOrEmpty( text );
            // An empty page adds nothing; an empty name is still allowed.
            if ( ! hasText )
            {
                return false;
            }

            Add( name, text );
            return true;
        }

        protected bool SaveOnMultiText( Actor actor, Plugin.Plugin plugin, Dictionary<string, string> option )
        {
            Plugin.MultiText multiText = plugin as Plugin.MultiText;
            if ( ! multiText.IsStart( option ) )
            {
                return false;
            }

            // MultiText entries have no speaker name and take their text straight from the token's
            // "def" option.
            Add( string.Empty, option [ "def" ] );
            return true;
        }

        protected void Add( string name, string text )
        {
            // Removes at most one item per call and checks before adding, so the list holds
            // at most historyLength entries.
            if ( items.Count > 0 && items.Count >= historyLength )
            {
                items.RemoveAt( 0 );
            }

            items.Add( new Item( name, text ) );
        }

        private string TextInLayer( TextLayer layer )
        {
            if ( layer.characters.Count == 0 )
            {
                return string.Empty;
            }

            string result = string.Empty;
            int numOfLine = Setting.text.numOfLine;
            int count = 0;
            // Lines are split where the character y position changes, or after too many characters
            // on one row. With numOfLine 3, count runs 1, 2, 3, 4, so the fifth character on a row
            // starts a new line.
            int lineY = (int)layer.characters [ 0 ].y;

            foreach ( Character character in layer.characters )
            {
                int y = (int)character.y;

                if ( y != lineY )
                {
                    result = result + "\n" + character.chara;
                    count = 1;
                    lineY = y;
                }
                else if ( count > numOfLine )
                {
                    result = result + "\n" + character.chara;
                    count = 1;
                    lineY = y;
                }
                else
                {
                    result += character.chara;
                    count++;
                }
            }

            return result;
        }
    }
}

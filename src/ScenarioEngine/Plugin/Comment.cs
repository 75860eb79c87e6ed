/*
 * Discards every token up to and including the next CommentEnd, or the End token if no CommentEnd
 * comes first. The skipped tokens never reach Actor.DoToken, so they run no plugin, listener or
 * history push. CommentEnd on its own does nothing.
 */
using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    public class Comment : Plugin
    {
        private const string COMMENT_END_CLASS_NAME = "CommentEnd";

        public Comment(Actor actor) : base(actor)
        {
        }

        public override void Skip(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Do(option, systemOption);
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            while ( true )
            {
                Parser.Token token = actor.NextToken();
                if ( token.type == Parser.TokenType.End )
                {
                    break;
                }
                if ( token.className == COMMENT_END_CLASS_NAME )
                {
                    break;
                }
            }
        }
    }

    public class CommentEnd : Plugin
    {
        public CommentEnd(Actor actor) : base(actor) { }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
        }
    }
}

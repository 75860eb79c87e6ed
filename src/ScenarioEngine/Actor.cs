/*
 * Runs a parsed scenario script token by token, handing each token to a plugin object chosen by
 * the token's class name. The first script comes from the autosave if one exists, and otherwise
 * from the resource manager. Update calls Loop, which keeps pulling tokens until something raises
 * stopCount; plugins pause the script with StopAnalyze and resume it with StartAnalyze. When
 * resuming from an autosave page, tokens go to plugin Skip instead of Do until the saved page is
 * reached. Queued plugins then get OnSkipFinish one at a time in SkipLoop, gated by skipStopCount,
 * before normal play returns. Pre and post listeners can also be hooked to any plugin name.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace ScenarioEngine
{
    public class Actor
    {
        /// <summary>
        /// スキップの終了コールバック名
        /// </summary>
        private const string SKIP_FINISH_CALLBACK_NAME = "_action_callback_finish";

        /// <summary>
        /// シナリオ
        /// </summary>
        protected Parser parser;

        /// <summary>
        /// シナリオ解析結果
        /// </summary>
        protected List<Parser.Token> tokens;

        /// <summary>
        /// 処理を止める値
        /// </summary>
        protected int stopCount;

        /// <summary>
        /// 処理を止める値(スキップ用)
        /// </summary>
        protected int skipStopCount;

        /// <summary>
        /// 各プラグイン
        /// </summary>
        protected Dictionary<string, Plugin.Plugin> plugins;

        /// <summary>
        /// Autosave page that skip mode runs up to; set only when the autosave page is above 0, and
        /// compared against AutosaveManager.page after every token.
        /// </summary>
        protected int savePageIndex = 0;

        protected Analyzer skipAnalyzer = new Analyzer("actor");

        /// <summary>
        /// Number of touch stops still waiting; each one also holds one count in stopCount, which
        /// StartAnalyzeWithTouch releases.
        /// </summary>
        protected int stopCountUntilTouch = 0;

        /// <summary>
        /// Listeners keyed by token class name, invoked just before and just after that plugin's Do
        /// or Skip.
        /// </summary>
        protected Dictionary<string, List<ListenerInfo>> prePlugins = new Dictionary<string, List<ListenerInfo>>();
        protected Dictionary<string, List<ListenerInfo>> postPlugins = new Dictionary<string, List<ListenerInfo>>();

        public struct SystemOption
        {
            public bool isSkipToSavePage;
        }

        protected SystemOption systemOption = new SystemOption();

        protected string defaultTag = string.Empty;

        /// <summary>
        /// True until the first script is loaded, so the top script is prepended to only that first
        /// script.
        /// </summary>
        protected bool isTopScript = true;

        protected string currentScriptFilename = string.Empty;

        /// <summary>
        /// Plugins waiting for OnSkipFinish, called first-in first-out and holding each instance at
        /// most once (see AddSkipCallback).
        /// </summary>
        protected List<Plugin.Plugin> SkipCallbackPlugins = new List<Plugin.Plugin>();

        public bool isForceTextSkip { get; set; }

        public ScenarioEngine scenarioeEngine { get; private set; }

        public History history { get; private set; }

        /// <summary>
        /// 処理中か
        /// </summary>
        public bool isUpdate { get; protected set; }

        /// <summary>
        /// 停止中か(タッチイベント用)
        /// </summary>
        public bool isStopUntilTouch { get { return stopCountUntilTouch > 0; } }

        /// <summary>
        /// スキップ中か
        /// </summary>
        public bool isSkip { get { return systemOption.isSkipToSavePage || isOnSkipCallback || !isInitialized; } }

        /// <summary>
        /// True in the phase after skipping ends, while queued OnSkipFinish callbacks run; Update
        /// then runs SkipLoop instead of Loop.
        /// </summary>
        public bool isOnSkipCallback { get; protected set; }

        /// <summary>
        /// 初期化完了しているか
        /// </summary>
        /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        public bool isInitialized { get; protected set; }

        /// <summary>
        /// When set, skip mode ends after the next token regardless of page, and DoToken clears the
        /// flag once it has been used.
        /// </summary>
        public bool isForceStopSkip { get; set; }

        /// <summary>
        /// The text defaults and layer state are set before the first script load starts, because
        /// the load callback may start the script running.
        /// </summary>
        public Actor( ScenarioEngine scenarioeEngine, Parser parser, History history )
        {
            plugins = new Dictionary<string, Plugin.Plugin>();

            this.scenarioeEngine = scenarioeEngine;
            this.parser = parser;
            this.history = history;
            this.isUpdate = false;
            this.isOnSkipCallback = false;
            this.isInitialized = false;
            this.systemOption.isSkipToSavePage = false;

            Character.Reserve( Setting.text.ReserveCount );
            Character.alphanumeric = Setting.text.alphanumeric;
            Character.isAlphanumericHalf = Setting.text.isAlphanumericHalf;

            SetCurrentState();
            SetFirstScript();
        }

        protected void SetFirstScript()
        {
            string scriptFilename = string.Empty;

            if (AutosaveManager.Has())
            {
                scriptFilename = AutosaveManager.script;

                // A page of 0 resumes the script without skip mode; any later page turns on skip
                // mode until AutosaveManager.page reaches savePageIndex.
                if (AutosaveManager.page > 0)
                {
                    savePageIndex = AutosaveManager.page;
                    systemOption.isSkipToSavePage = true;
                    SaveData.isSkip = true;
                }
            }
            else
            {
                scriptFilename = ResourceManager.GetFirstScriptFilename();
            }

            NextScript( scriptFilename );
        }

        public void NextScript( string scriptFilename )
        {
            Debugger.Log( "next script file name is", scriptFilename );

            // Raises stopCount so Update cannot run Loop on the old or not-yet-parsed tokens while
            // the load is pending; NextScriptCallBack balances this with StartAnalyze.
            StopAnalyze();

            currentScriptFilename = scriptFilename;
            ResourceManager.LoadScript( scriptFilename, NextScriptCallBack );
        }

        public void NextScriptCallBack( string script )
        {
            string topScript = string.Empty;

            if ( isTopScript )
            {
                isTopScript = false;
                // The top script text is parsed in front of the loaded script as one token stream.
                topScript += ResourceManager.GetTopScript();
            }

            tokens = parser.Analyze( topScript + script );
            skipAnalyzer.Set("split to parser tokens");

            // Records the file together with the text of its first page so the autosave can later
            // point back to this position.
            AutosaveManager.SetScript( currentScriptFilename, GetNextPageString() );

            // Clears the !isInitialized term of isSkip, so plugins see normal playback from here
            // on unless skip-to-page is active.
            isInitialized = true;
            ResourcePoolManager.Clear( StateController.GetTextureNames() );
            StartAnalyze();
        }

        public void SetCurrentState()
        {
            // Both the name color and the text color are taken from the same "def" color entry.
            Setting.TextSet textSet = Setting.textSet [ "def" ];
            LayerManager.SetCurrentNameLayer( textSet.nameLayer );
            LayerManager.SetCurrentTextLayer( textSet.textLayer );

            StateController.nameColor = Setting.color [ "def" ];
            StateController.textColor = Setting.color [ "def" ];
        }

        /// <summary>
        /// 停止状態の解除
        /// これが呼ばれた回数分だけ、次の処理スタートが遅れます
        /// </summary>
        public void StartAnalyze()
        {
            // Clamped at zero, so extra calls give no credit; a later StopAnalyze still pauses.
            // For example, with stopCount 1 two calls leave it at 0, not -1.
            if ( stopCount == 0 )
            {
                return;
            }

            --stopCount;
        }

        /// <summary>
        /// タッチ用の停止解除
        /// </summary>
        public void StartAnalyzeWithTouch()
        {
            // A stray touch is ignored so it cannot build up credit that would cancel a later
            // StopAnalyzeUntilTouch.
            if ( stopCountUntilTouch <= 0 )
            {
                return;
            }

            --stopCountUntilTouch;

            StartAnalyze ();
        }

        /// <summary>
        /// Update for Unity3D
        /// </summary>
        public void Update()
        {
            // isUpdate stops a plugin that calls Update while Loop or SkipLoop is running from
            // starting a nested loop.
            if ( stopCount != 0 || skipStopCount != 0 || isUpdate )
            {
                return;
            }

            if ( isOnSkipCallback )
            {
                SkipLoop();
                return;
            }

            Loop();
        }

        /// <summary>
        /// 処理を停止する
        /// これが呼ばれた回数分だけ、同じ数StartAnalyzeを呼ぶ必要があります
        /// </summary>
        public void StopAnalyze()
        {
            ++stopCount;
        }

        /// <summary>
        /// タッチ用の停止
        /// </summary>
        public void StopAnalyzeUntilTouch()
        {
            // A touch stop is a normal stop plus a touch count, so only StartAnalyzeWithTouch can
            // fully release it.
            ++stopCountUntilTouch;
            StopAnalyze();
        }

        public void StartSkip()
        {
            // Same clamped counter rule as StartAnalyze, but for skipStopCount, which blocks both
            // Loop and SkipLoop in Update.
            if (skipStopCount == 0)
            {
                return;
            }

            --skipStopCount;
        }

        public void StopSkip()
        {
            ++skipStopCount;
        }

        /// <summary>
        /// 次の構文解析結果を取得
        /// </summary>
        /// <returns>構文解析結果</returns>
        public Parser.Token NextToken()
        {
            // Removes and returns the front token; the list must not be empty, since an empty list
            // throws ArgumentOutOfRangeException.
            Parser.Token token = tokens [ 0 ];
            tokens.RemoveAt( 0 );

            return token;
        }

        /// <summary>
        /// 指定のコマンド「まで」の構文解析結果をすべて取得
        /// </summary>
        /// <returns>The next tokens until target command.</returns>
        /// <param name="className">Class name.</param>
        public List<Parser.Token> GetNextTokensUntilTargetCommand( string className )
        {
            // Only peeks at the upcoming tokens and does not remove them; if no token matches, the
            // whole remaining list is returned.
            List<Parser.Token> resultTokens = new List<Parser.Token>();

            foreach( Parser.Token token in tokens )
            {
                if ( token.className.Equals( className ) )
                {
                    break;
                }
                resultTokens.Add( token );
            }

            return resultTokens;
        }

        /// <summary>
        /// 指定のコマンド「まで」の構文解析結果をすべて取得。指定のコマンドまで行ったら、そのコマンドを含めて返す
        /// </summary>
        /// <returns>The next and until target command.</returns>
        /// <param name="className">Class name.</param>
        public List<Parser.Token> GetNextTokensUntilTargetCommandWithChange( string className )
        {
            List<Parser.Token> resultTokens = new List<Parser.Token>();

            // Unlike the method above, this removes the tokens it returns, and stops after the
            // matching token or an End token, including that token.
            while ( true )
            {
                Parser.Token token = NextToken();

                resultTokens.Add( token );

                if ( token.className.Equals( className ) )
                {
                    break;
                }
                if ( token.type == Parser.TokenType.End )
                {
                    break;
                }
            }

            return resultTokens;
        }

        /// <summary>
        /// 外部命令を挿入
        /// </summary>
        /// <param name="tokens">Tokens.</param>
        public void InsertTokensNext( List<Parser.Token> tokens )
        {
            // Builds a new list with the given tokens in front, in their order, so they are the
            // very next ones NextToken returns.
            this.tokens = tokens.Concat( this.tokens ).ToList();
        }

        /// <summary>
        /// 直近のテキスト出力コマンドの中身を取得
        /// </summary>
        /// <returns>The next text string.</returns>
        public string GetNextTextString()
        {
            // Peeks without consuming and returns the "def" text of the first upcoming Text token,
            // or an empty string if there is none.
            foreach( Parser.Token token in tokens )
            {
                if ( token.className != "Text" )
                {
                    continue;
                }

                return token.option [ "def" ];
            }

            return string.Empty;
        }

        /// <summary>
        /// 直近の改ページまでのテキスト出力を取得
        /// </summary>
        /// <returns>The next page string.</returns>
        public string GetNextPageString()
        {
            // Joins Text and LineBreak tokens up to the first PageClear. For example, Text "Hi",
            // LineBreak, Text "there", PageClear gives "Hi\nthere".
            StringBuilder page = new StringBuilder();

            foreach( Parser.Token token in tokens )
            {
                if ( token.className == "Text" )
                {
                    page.Append( token.option [ "def" ] );
                }
                else if ( token.className == "LineBreak" )
                {
                    page.Append( "\n" );
                }
                else if ( token.className == "PageClear" )
                {
                    break;
                }
            }

            return page.ToString();
        }

        /// <summary>
        /// 解析したトークンごとの動作を指定
        /// </summary>
        /// <param name="token">Token.</param>
        public void DoToken( Parser.Token token )
        {
            // An End token raises stopCount, so Loop exits and the script stays paused until
            // something calls StartAnalyze.
            if ( token.type == Parser.TokenType.End )
            {
                Debugger.Log( "token end." );

                StopAnalyze();
                return;
            }

            // Each class name gets one plugin instance per Actor, created on first use and reused
            // for every later token of that name, so plugin fields persist between tokens.
            if ( ! plugins.ContainsKey( token.className ) )
            {
                Plugin.Plugin plugin = PluginFactory.Create( token.className, this );
                plugins.Add( token.className, plugin );
            }

            Plugin.Plugin target = plugins [ token.className ];
            // History is pushed before the plugin runs, so a PageClear entry records the text
            // still on screen.
            history.Push( this, target, token.option, systemOption );

            DoPrePlugin( token.className, token.option );

            if ( systemOption.isSkipToSavePage )
            {
                Debugger.Log( "Skip plugin. Plugin name is", token.className );
                Debugger.Log( "Skip plugin. Plugin option is", token.option );

                // In skip mode the plugin's Skip runs instead of Do, and the plugin is queued for
                // OnSkipFinish once skipping ends.
                target.Skip( token.option, systemOption );

                AddSkipCallback( target );
            }
            else
            {
                Debugger.Log( "Do plugin. Plugin name is", token.className );
                Debugger.Log( "Do plugin. Plugin option is", token.option );

                target.Do( token.option, systemOption );
            }

            DoPostPlugin( token.className, token.option );

            // スキップ終端チェック
            if ( systemOption.isSkipToSavePage )
            {
                // Skipping ends once the autosave page reaches the saved one (for example, saved
                // page 5 and current page 5), or when a forced stop was requested.
                if( savePageIndex <= AutosaveManager.page || isForceStopSkip )
                {
                    skipAnalyzer.Set("skip end");

                    isForceStopSkip = false;
                    // Setting isOnSkipCallback also makes Loop's while condition fail after this
                    // token returns.
                    isOnSkipCallback = true;
                    SkipLoop();
                }
            }
        }

        /// <summary>
        /// Each call pops one queued plugin and runs its OnSkipFinish; a plugin can call StopSkip
        /// there to hold SkipLoop until its own work is done.
        /// </summary>
        public void DoSkipFinishCallbacks()
        {
            if ( SkipCallbackPlugins.Count != 0 )
            {
                Plugin.Plugin target = SkipCallbackPlugins [ 0 ];
                Debugger.Log( "callback on finished skip", target );

                SkipCallbackPlugins.RemoveAt( 0 );

                target.OnSkipFinish();
            }

            // After the last callback (or at once if none were queued), a fade-in may be queued.
            // StopSkip then halts SkipLoop and blocks Update until the delayed action clears skip
            // mode and returns play to Loop.
            if ( SkipCallbackPlugins.Count == 0 )
            {
                InsertFadeInToken();
                StopSkip();
                Utility.Delay( () => {
                    StartSkip();
                    systemOption.isSkipToSavePage = false;
                    isOnSkipCallback = false;
                    Plugin.SoundObject.SetMute( false );
                    SaveData.isSkip = false;

                    skipAnalyzer.Set("finish callbacks end");
                } );
            }
        }

        /// <summary>
        /// スキップ終了時にフェードインのコマンドがなかったら挿入する
        /// </summary>
        private void InsertFadeInToken()
        {
            Debug.Log("<color=yellow>InsertFadeInToken()</color>");

            bool succeed = true;

            // 試しに次の１ページ分のトークンを見て、Fade@m=1とかFade@c!=0がなかったら強制フェードイン挿入する
            if( 0 < this.tokens.Count )
            {
                // Looks only as far as the next PageClear, and lets only the first FadeIn found
                // decide: m=1, or m=0 with a c other than "0", means a fade-in is already there;
                // any other FadeIn (for example m=0, c=0) still gets one inserted.
                foreach( Parser.Token token in this.tokens )
                {
                    if( token.className.Equals( "PageClear" ) )
                    {
                        break;
                    }
                    else if( token.className.Equals( "FadeIn" ) )
                    {
                        if( token.option.ContainsKey( "m" ) )
                        {
                            if( token.option[ "m" ].Equals( "1" ) )
                            {
                                succeed = false;
                            }
                            else if( token.option[ "m" ].Equals( "0" ) && token.option.ContainsKey( "c" ) && ! token.option[ "c" ].Equals( "0" ) )
                            {
                                succeed = false;
                            }
                        }
                        break;
                    }
                }
            }

            if( ! succeed )
            {
                Debug.Log("<color=red>Not Insert</color>");
                return;
            }

            Debug.Log("<color=green>Insert</color>");

            // The option values are passed through unchanged as the FadeIn token's options.
            Dictionary<string,string> option = new Dictionary<string, string>();
            option.Add( "sourceCommand", "g2" );
            option.Add( "op", "9" );
            option.Add( "m", "1" );
            option.Add( "c", "1" );
            option.Add( "s", "2" );

            Parser.Token token2 = new Parser.Token( Parser.TokenType.Command, "FadeIn", option );

            List<Parser.Token> list = new List<Parser.Token>();
            list.Add( token2 );

            // Inserted at the front so it runs first when Loop resumes.
            this.InsertTokensNext( list );
        }

        protected void Loop()
        {
            // Runs tokens one after another in the same frame until a plugin raises stopCount or
            // skip ends; the End token guarantees a stop when the script runs out.
            isUpdate = true;

            while( stopCount == 0 && ! isOnSkipCallback )
            {
                Parser.Token token = NextToken();
                DoToken( token );
            }

            isUpdate = false;
        }

        protected void SkipLoop()
        {
            isUpdate = true;

            // Exits when a callback raises skipStopCount or when the delayed finish clears
            // isOnSkipCallback.
            while( skipStopCount == 0 && isOnSkipCallback )
            {
                DoSkipFinishCallbacks();
            }

            isUpdate = false;
        }

        /// <summary>
        /// Pauses the script for the given time and then releases its own stop.
        /// </summary>
        public void StartWaitLoop( float time )
        {
            StopAnalyze();

            Utility.Delay( time, () => {
                StartAnalyze();
            } );
        }

        public List<AudioSource> GetSounds()
        {
            Layer layer = LayerManager.GetRootLayer();
            // Collects the AudioSource components under the root layer, which by Unity's default
            // excludes inactive objects.
            AudioSource [] sounds = layer.GetComponentsInChildren<AudioSource>();
            return sounds.ToList();
        }

        /// <summary>
        /// スキップ終了時のコールバック
        /// </summary>
        /// <param name="plugin">Plugin.</param>
        public void AddSkipCallback( Plugin.Plugin plugin )
        {
            // A plugin that is already queued is moved to the end, so it gets one OnSkipFinish
            // call, ordered by its most recent Skip.
            if( SkipCallbackPlugins.Contains( plugin ) )
            {
                SkipCallbackPlugins.Remove( plugin );
            }
            SkipCallbackPlugins.Add( plugin );
        }


        /// <summary>
        /// The two-argument overloads register one-shot listeners (isOnce true).
        /// </summary>
        public void RegisterPrePlugin( string pluginName, Action<Dictionary<string, string>> callback )
        {
            RegisterPlugin( prePlugins, pluginName, callback, true );
        }

        public void RegisterPostPlugin( string pluginName, Action<Dictionary<string, string>> callback )
        {
            RegisterPlugin( postPlugins, pluginName, callback, true );
        }

        public void RegisterPrePlugin( string pluginName, Action<Dictionary<string, string>> callback, bool isOnce )
        {
            RegisterPlugin( prePlugins, pluginName, callback, isOnce );
        }

        public void RegisterPostPlugin( string pluginName, Action<Dictionary<string, string>> callback, bool isOnce )
        {
            RegisterPlugin( postPlugins, pluginName, callback, isOnce );
        }

        /// <summary>
        /// プラグインを登録する
        /// </summary>
        /// <param name="listeners">登録先</param>
        /// <param name="pluginName">対象となるプラグインの名前</param>
        /// <param name="callback">プラグインが実行された際にコールされるコールバック</param>
        private void RegisterPlugin( Dictionary<string, List<ListenerInfo>> listeners, string pluginName, Action<Dictionary<string, string>> callback, bool isOnce )
        {
            if( ! listeners.ContainsKey( pluginName ) )
            {
                listeners[ pluginName ] = new List<ListenerInfo>();
            }

            listeners[ pluginName ].Add( new ListenerInfo( callback, isOnce ) );
        }

        public bool RemovePrePlugin( string pluginName, Action<Dictionary<string, string>> callback )
        {
            return RemovePlugin( prePlugins, pluginName, callback );
        }

        public bool RemovePostPlugin( string pluginName, Action<Dictionary<string, string>> callback )
        {
            return RemovePlugin( postPlugins, pluginName, callback );
        }

        /// <summary>
        /// Removes only the first listener whose delegate equals the callback, and drops the name's
        /// entry when its list becomes empty; returns false if nothing matched.
        /// </summary>
        private bool RemovePlugin( Dictionary<string, List<ListenerInfo>> listeners, string pluginName, Action<Dictionary<string, string>> callback )
        {
            if( ! listeners.ContainsKey( pluginName ) )
            {
                return false;
            }

            foreach( ListenerInfo tmp in listeners[ pluginName ] )
            {
                if( tmp.callback == callback )
                {
                    listeners[ pluginName ].Remove( tmp );

                    if( listeners[ pluginName ].Count == 0 )
                    {
                        listeners.Remove( pluginName );
                    }

                    return true;
                }
            }

            return false;
        }

        private void DoPrePlugin( string pluginName, Dictionary<string, string> option )
        {
            DoPlugin( prePlugins, pluginName, option );
        }

        private void DoPostPlugin( string pluginName, Dictionary<string, string> option )
        {
            DoPlugin( postPlugins, pluginName, option );
        }

        private void DoPlugin( Dictionary<string, List<ListenerInfo>> listeners, string pluginName, Dictionary<string, string> option )
        {
            if( !listeners.ContainsKey( pluginName ) )
            {
                return;
            }

            List<ListenerInfo> list = listeners[ pluginName ];
            // The index advances only when a listener is kept, because Remove shifts the rest
            // down. A listener appended during invocation is also run in this pass, since Count is
            // read on every iteration.
            for (int i = 0; i < list.Count;)
            {
                ListenerInfo listenerInfo = list[i];
                listenerInfo.callback.Invoke( option );

                if ( listenerInfo.isOnce )
                {
                    list.Remove( listenerInfo );
                }
                else
                {
                    i++;
                }
            }

            // The identity check makes sure the entry is removed only if it is still this same
            // list and a callback has not already replaced or removed it.
            if ( list.Count == 0 && listeners.ContainsKey( pluginName ) && listeners[ pluginName ] == list )
            {
                listeners.Remove(pluginName);
            }
        }

        /// <summary>
        /// Stores a listener callback and whether DoPlugin drops it after one call; both are set
        /// only in the constructor.
        /// </summary>
        protected class ListenerInfo
        {
            public ListenerInfo(Action<Dictionary<string, string>> callback, bool isOnce)
            {
                this.callback = callback;
                this.isOnce = isOnce;
            }

            public Action<Dictionary<string, string>> callback { get; private set; }
            public bool isOnce { get; private set; }
        }

		public virtual void OnStartHistory()
        {
        }

		public virtual void OnEndHistory()
        {
        }
	}
}

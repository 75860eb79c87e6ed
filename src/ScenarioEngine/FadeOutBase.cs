/*
 * Holds back a fade-out's one-shot action until color, speed and depth have all been supplied, in
 * any order. Each setter, and every Start and Update, retries that gate, and bFinish keeps the
 * action from running twice. InitParam must come before SetColor, because it creates the
 * ScriptsParameter that subclass color hooks read. It also records the skip flag and actor before
 * letting the subclass position itself.
 */
using UnityEngine;
using Obnedor;

namespace ScenarioEngine {
public class FadeOutBase : MonoBehaviour {
	protected ScriptsParameter sp;
	protected Actor mActor;

	protected bool bCol;
	protected bool bSpd;
	protected bool bDpt;
	protected bool bFinish;

	protected CountDownTimer Timer;
	protected bool Skip;

	protected int Width = 720;
	protected int Height = 1138;
	protected int depth = 110;	// フェードイン より奥

	void Awake(){
		OnAwake();
	}

	protected virtual void OnAwake(){}

	void Start(){
		Action();
	}
	// Update is called once per frame
	void Update () {
		Action();
	}

	void Action(){
		if(bCol && bSpd && bDpt && !bFinish){
			action();
			bFinish = true;
		}
	}
	protected virtual void action(){}

	public void InitParam(Actor act, int wid, int hit,bool bSkip){
		Skip = bSkip;
		mActor = act;
		if (sp == null) {
			sp = new ScriptsParameter ();
		}
		initParam (act);
	}
	protected virtual void initParam(Actor act){}
	public void SetColor(ScriptsParameter.Col col){
		setColor(col);
		bCol = true;
		Action();
	}
	protected virtual void setColor(ScriptsParameter.Col col){}
	public void SetSpeed(int idx){
		setSpeed(idx);
		bSpd = true;
		Action();
	}
	protected virtual void setSpeed(int idx){}
	public void SetDepth(int dpt){
		depth = dpt;
		bDpt = true;
		Action();
	}
}
}

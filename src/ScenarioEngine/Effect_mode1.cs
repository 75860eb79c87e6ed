/*
 * Blinks a tinted UITexture, drawn at the parent layer's depth, by switching its alpha between a
 * base value and zero on each frame tick. Initialize doubles count so that each requested blink is
 * one shown tick and one hidden tick. A count of zero loops forever. With isWait set, a finite run
 * stops the actor's analysis until _Finish restarts it.
 */
using UnityEngine;

namespace ScenarioEngine {
public class Effect_mode1 : EffectBase {

	[SerializeField]
	private UITexture tex;

	int count;

	bool isWait;

	int Width = 720;
	int Height = 1138;
	
	float mode_alpha = 0.5f;
	
	public void Initialize (Actor actor, int fps, Layer parent,int count, Color	color, bool isWait, float alpha) {
		Initialize(actor, fps);
		transform.localPosition = new Vector3(-( Width - 640 )/ 2,( Height - 960 )/ 2, transform.localPosition.z);
		this.count = count * 2;
		
		tex.color = color;
		mode_alpha = alpha;
		
		tex.alpha = mode_alpha;
		tex.depth = -(int)parent.z;
		
		this.isWait = isWait;
		
		if(count == 0){
			isLoop = true;
		}
		
		if(this.isWait)
		{
			if( count > 0 )
				mActor.StopAnalyze();
		}
	}
	
	public void SetBaseAlpha(float alpha){
		mode_alpha = alpha;
		
		tex.alpha = mode_alpha;
	}
	
	protected override void _Action ()
	{

		// A count of 2 from Initialize becomes 4, so the ticks at 4, 3, 2 and 1 give shown,
		// hidden, shown, hidden, and reaching 0 finishes.
		if( (count & 1) == 0 )
		{
			tex.alpha = mode_alpha;
		}
		else if( (count & 1) != 0 )
		{
			tex.alpha = 0;
		}
		
		count--;
		
		if (isLoop) {
			return;
		}
		if (count == 0) {
			Finish();
		}
	}

	protected override void _Finish ()
	{
		tex.alpha = 0;
		if(isWait)
			mActor.StartAnalyze();
	}
}
}

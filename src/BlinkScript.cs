/*
 * While isBlinking is set, Update alternates FadeTo targets 0.25 and 1 roughly every quarter
 * second; blinkingOff stops this and fades back to 1.
 */
using UnityEngine;

public class BlinkScript : MonoBehaviour{
		public bool isBlinking;
		private float nextFade;
		private bool isOn = true;                
	
	
	void Update() {
			if(isBlinking){
				nextFade = nextFade + Time.deltaTime;
				if(nextFade>0.25f) {
					
					if(isOn) {
                        this.gameObject.FadeTo(0.25f, 0.1f, 0.1f);
						isOn = false;
					}else {
                        this.gameObject.FadeTo(1f, 0.1f, 0f);
						isOn = true;
					}
					// Resetting to zero drops any time accumulated past 0.25.
					nextFade = 0f;
				}
			}
    }
	
	public void blinkingOff(){
			isBlinking = false;
            this.gameObject.FadeTo(1f, 0f, 0.5f);
	}

	
}

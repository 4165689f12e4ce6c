/*
 * Starts the child coin animations one after another. Coin 0 starts on the first frame, and coin i
 * starts once the timer is in [animTime*i, animTime*(i+1)); with 0.2 s, coin 2 starts at 0.4 s.
 * The component disables itself after animTime times the coin count.
 */
using UnityEngine;

public class CoinAnimHandler : MonoBehaviour {
	public BasicAnimator[] coins;
	public float animTime = 0.2f;
	private float timer = 0;
	private int _coinCount = 0;

	void Start() {
		coins = GetComponentsInChildren<BasicAnimator>();
		_coinCount = coins != null? coins.Length : 0;
	}

	void Update ()
	{
		if (timer == 0) {
			startCoinAnim(0);
		}

		timer += Time.deltaTime;

		for (int i = 1; i < _coinCount; ++i) {
			if(timer >= animTime*i && timer < animTime*(i+1)) {
				startCoinAnim(i);
				break;
			}

		}

		if(timer >= animTime * _coinCount) {
			this.enabled = false;
		}
	}

	void startCoinAnim(int idx) {
		if (coins != null && idx < coins.Length && !coins [idx].AnimEnabled) {
			coins [idx].AnimEnabled = true;
		}
	}
}

/*
 * Plays an upgrade result: a particle system chosen by style, then a sprite chosen by text that
 * zooms in, pauses, zooms out and closes the panel. The first step waits on a TaskManager timeout
 * whose handle Terminate removes, and later steps follow tween finish events and a second timeout.
 * That second timeout's handle is not stored; its callback instead returns early if the panel is
 * no longer active.
 */
using System;
using UnityEngine;

public class UIUpgradeEffect : BaseUIUpgradeEffect, IForward, IModal
{
	public enum EffectStyle
	{
		SUCCESS,
		FAIL,
		MACHINE
	}

	public enum EffectText
	{
		QIANGHUACHENGGONG,
		QIANGHUABAOJI,
		SHENGJICHENGGONG,
		SHENGJISHIBAI,
		MACHINEDEFORM1,
		MACHINEDEFORM2,
		MACHINEDEFORMEND
	}

	private Action FinishCallback;

	private int mTaskId;

	protected override void Initialite()
	{
		base.Initialite();
		this.mSpText.gameObject.SetActive(false);
		this.mTxtTip.gameObject.SetActive(false);
		// Puts the sprite on the UIForward layer, the same layer UIManager gives its forward
		// anchor.
		NGUITools.SetLayer(this.mSpText.gameObject, LayerMask.NameToLayer("UIForward"));
	}

	protected override void Terminate()
	{
		TaskManager.Remove(ref this.mTaskId);
		base.Terminate();
	}

	internal void ShowEffect(UIUpgradeEffect.EffectStyle style, UIUpgradeEffect.EffectText text, string tip = "", Action callBack = null)
	{
		if (style == UIUpgradeEffect.EffectStyle.SUCCESS)
		{
			Function.SetParticlePlay(this.mParticleSuccess);
		}
		else if (style == UIUpgradeEffect.EffectStyle.FAIL)
		{
			Function.SetParticlePlay(this.mParticleFail);
		}
		else if (style == UIUpgradeEffect.EffectStyle.MACHINE)
		{
			Function.SetParticlePlay(this.mParticleMachine);
		}
		// Stays empty only for a text value outside the listed cases.
		string spriteName = string.Empty;
		switch (text)
		{
		case UIUpgradeEffect.EffectText.QIANGHUACHENGGONG:
			spriteName = "qianghuachenggong";
			break;
		case UIUpgradeEffect.EffectText.QIANGHUABAOJI:
			spriteName = "qianghuabaoji";
			break;
		case UIUpgradeEffect.EffectText.SHENGJICHENGGONG:
			spriteName = "shengjichenggong";
			break;
		case UIUpgradeEffect.EffectText.SHENGJISHIBAI:
			spriteName = "shengjishibai";
			break;
		case UIUpgradeEffect.EffectText.MACHINEDEFORM1:
			spriteName = "deform1";
			break;
		case UIUpgradeEffect.EffectText.MACHINEDEFORM2:
			spriteName = "deform2";
			break;
		case UIUpgradeEffect.EffectText.MACHINEDEFORMEND:
			spriteName = "deformEnd";
			break;
		}
		this.mSpText.spriteName = spriteName;
		this.mSpText.MakePixelPerfect();
		this.mTxtTip.text = tip;
		// Cancels a start still pending from an earlier call, so calling again restarts the
		// sequence.
		TaskManager.Remove(ref this.mTaskId);

		// After the 250 delay the sprite starts at 5x scale and 0.2 alpha and reaches 3x at full
		// alpha in 0.2 s. When tip is not empty, the tip label pops in from 2x scale.
		this.mTaskId = TaskManager.Timeout(delegate
		{
			if (tip != string.Empty)
			{
				this.mTxtTip.gameObject.SetActive(true);
				this.mTxtTip.gameObject.transform.localScale = Vector3.one * 2f;
				TweenScale.Begin(this.mTxtTip.gameObject, 0.2f, Vector3.one);
			}
			this.mSpText.alpha = 0.2f;
			this.mSpText.gameObject.transform.localScale = Vector3.one * 5f;
			this.mSpText.gameObject.SetActive(true);
			TweenAlpha.Begin(this.mSpText.gameObject, 0.2f, 1f);
			TweenScale tweenScale = TweenScale.Begin(this.mSpText.gameObject, 0.2f, Vector3.one * 3f);
			EventDelegate.Add(tweenScale.onFinished, delegate
			{
                TaskManager.Timeout(() =>
				{
					if (!base.gameObject.activeSelf)
						return;

					TweenAlpha.Begin(this.mSpText.gameObject, 0.25f, 0.2f);
					TweenScale tweenScaletemp = TweenScale.Begin(this.mSpText.gameObject, 0.3f, Vector3.one * 8f);
					EventDelegate.Add(tweenScale.onFinished, delegate
					{
						// Ends the effect: hides the sprite, stops the success and fail particles,
						// runs the caller's callback and then closes the panel.
						this.mSpText.gameObject.SetActive(false);
						Function.SetParticleStop(this.mParticleSuccess);
						Function.SetParticleStop(this.mParticleFail);
						if (callBack != null)
							callBack();
						UIManager.Close<UIUpgradeEffect>();
					}, true);
				},400);
			}, true);
		}, 250);
	}
}

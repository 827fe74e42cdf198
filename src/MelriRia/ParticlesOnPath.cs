/*
 * Spawns a particle system at the first path node, parents it under this object with local z reset
 * to 0, and tweens it along a spline through the nodes. Fields come from the inspector or from
 * Init, which must run before Start for its values to be used; the completion callback can only
 * come from Init. Emission stops when the path tween ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{

public class ParticlesOnPath : MonoBehaviour
{
	public GameObject _particlesPrefab;
	public List<Vector3> _motionPathNodes;
	public float _motionDuration;
	public GoEaseType _easeType;
	
	private ParticleSystem _particles;
	
	private Action onComplete;
	
	void Start()
	{
		// Needs at least one node; the instance is placed at node 0 in world space.
		var prefInstance = Instantiate(_particlesPrefab, _motionPathNodes[0], Quaternion.identity);
		_particles = prefInstance.GetComponent<ParticleSystem>();
		_particles.transform.parent = gameObject.transform;
		var particlesLocalPos = _particles.transform.localPosition;
		particlesLocalPos.z = 0;
		_particles.transform.localPosition = particlesLocalPos;
		Shoot(onComplete);
	}
	
	void Update()
	{
	}
	
	public void Init(GameObject particlesPrefab, List<Vector3> motionPathNodes, float duration, GoEaseType easeType, Action onComplete)
	{
		this._particlesPrefab = particlesPrefab;
		this._motionPathNodes = motionPathNodes;
		this._motionDuration = duration;
		this._easeType = easeType;
		this.onComplete = onComplete;
	}
	
	private void Shoot(Action onComplete)
	{
		_particles.Play();
		
		var spline = new GoSpline(_motionPathNodes);
		spline.buildPath();
		
		var tConfig = new GoTweenConfig().setEaseType(_easeType);
		var positionPathTween = new PositionPathTweenProperty(spline);
		tConfig.addTweenProperty(positionPathTween);
		// The tween's own completion handler stops emission as soon as the path is done.
		var pathTween = new GoTween(_particles.transform, _motionDuration, tConfig, tweenObj => _particles.Stop());
		
		var tWrapper = new GoTweenChain();
		tWrapper.append(pathTween);
		// Because the chain waits this extra second after the path tween, onComplete runs one
		// second after the particles stop.
		tWrapper.appendDelay(1f);
		
		tWrapper.setOnCompleteHandler(tweenObj =>
		{
			if(onComplete != null)
			{
				onComplete();
			}
		});
		tWrapper.play();
	}
}
}

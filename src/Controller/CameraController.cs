/*
 * Drives a camera rig's transform every LateUpdate according to a GameCamera parameter object and
 * a mode, and adds screen shake plus pixelate and blur transitions through a Beautify component on
 * the child camera. SetParam must run first: it finds the camera, hooks touch drag and scroll to
 * OnCameraDrag and Zoom, and stores the param that every update reads. The drag and zoom handlers
 * only change the param's angles and distance, and the per-mode update methods turn those into a
 * position and rotation. A shake saves the current mode and target, switches to Custom with no
 * target so the tween alone moves the transform, and restores both when the tween completes.
 */
using System;
using System.Collections;
using BeautifyEffect;
using DG.Tweening;
using Fenratro.Components;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Controller
{
	public partial class CameraController : MonoBehaviour
	{
		[SerializeField]
		private GameCamera.CameraMode mode = GameCamera.CameraMode.None;

		[SerializeField]
		private Transform target = null;

		private Quaternion rotation = Quaternion.identity;

		private GameCamera param;

		private Vector3 targetDistance;

		private Vector3 position;

		/// <summary>
		/// Target position eased toward the real target each frame, so the camera trails behind
		/// fast movement.
		/// </summary>
		private Vector3 smoothPosition;

		/// <summary>
		/// Yaw and pitch eased toward param.x and param.y, so drag input turns the view gradually
		/// rather than in jumps.
		/// </summary>
		private float smoothX;

		private float smoothY;

		public GameCamera.CameraMode Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
			}
		}

		public Camera Camera;

		private BeautifyEffect.Beautify beautify = null;

		private Vector3 lastUp;

		private float squaredR;

		private float theta;

		private Vector3 pointDir;

		private Vector3 origin;

		private float rr;

		private Quaternion r = Quaternion.identity;

		/// <summary>
		/// Places the rig at param.from and aims the sector used by UpdateFixedPoint along the
		/// horizontal direction from param.from to param.to; theta is param.maxAngle scaled by the
		/// constant.
		/// </summary>
		public void ReSetPointMode()
		{
			base.transform.position = param.from;
			theta = param.maxAngle * 0.0174444448f;
			pointDir = (param.to - param.from);
			pointDir.Normalize();
		}

		/// <summary>
		/// Orbit input only applies in None or Battle mode, and a locked axis ignores its delta;
		/// pitch is kept inside yMinLimit..yMaxLimit.
		/// </summary>
		public void OnCameraDrag(float dx, float dy)
		{
			if (mode != GameCamera.CameraMode.None && mode != GameCamera.CameraMode.Battle)
			{
				return;
			}
			if (param == null)
			{
				Debug.Log(base.gameObject.name + " : Null");
				return;
			}
			if (!param.xlocked)
			{
				param.x += dx * param.HorizontalSpeed;
			}
			if (!param.ylocked)
			{
				param.y -= dy * param.VerticalSpeed;
				param.y = ClampAngle(param.y, param.yMinLimit, param.yMaxLimit);
			}
		}

		public void Zoom(float s)
		{
			if (mode != GameCamera.CameraMode.None && mode != GameCamera.CameraMode.Battle)
			{
				return;
			}
			// Scaled by deltaTime, then kept inside minDistance..maxDistance through ClampAngle,
			// which first shifts values beyond ±360 by one turn.
			param.distance -= s * param.ZoomSpeed * Time.deltaTime;
			param.distance = ClampAngle(param.distance, param.minDistance, param.maxDistance);
		}

		public void SetTarget(Transform _target)
		{
			target = _target;
		}

		public void SetParam(GameCamera param)
		{
			// param is stored last, so the fixed-point setup below reads the new from/to values
			// only after this.param is assigned.
			Camera = GetComponentInChildren<Camera>();
			beautify = Camera.gameObject.AddComponentIfNotExist<BeautifyEffect.Beautify>(false);
			Game.UI?.TouchController?.OnTouchDragRightButton = OnCameraDrag;
			Game.UI?.TouchController?.OnTouchScroll = Zoom;
			target = param.Target;
			Mode = param.Mode;
			this.param = param;
			if (mode == GameCamera.CameraMode.FixedPoint)
			{
				ReSetPointMode();
			}
		}

		protected void LateUpdate()
		{
			UpdateTransform();
		}

		public void UpdateTransform()
		{
			if (param == null)
			{
				return;
			}
			switch (mode)
			{
			case GameCamera.CameraMode.Follow:
				UpdateTransform(Time.deltaTime);
				break;
			case GameCamera.CameraMode.FixedPoint:
				UpdateFixedPoint(Time.deltaTime);
				break;
			case GameCamera.CameraMode.Custom:
				UpdateCustom(Time.deltaTime);
				break;
			case GameCamera.CameraMode.Battle:
				UpdateTransform(Time.deltaTime);
				break;
			case GameCamera.CameraMode.LimitFollow:
				UpdateLimitFollow(Time.deltaTime);
				break;
			case GameCamera.CameraMode.Point:
				UpdatePoint(Time.deltaTime);
				break;
			}
		}

		/// <summary>
		/// Orbit follow: yaw around world up, then pitch around world right. The camera sits at the
		/// eased target plus the rotated offset, pulled back by distance along its own forward
		/// axis, so it always faces the target point.
		/// </summary>
		public void UpdateTransform(float deltaTime)
		{
			if (target == null || !Camera.enabled)
			{
				return;
			}
			smoothX = Mathf.Lerp(smoothX, param.x, deltaTime * param.SmoothSpeed);
			smoothY = Mathf.Lerp(smoothY, param.y, deltaTime * param.SmoothSpeed);
			rotation = Quaternion.AngleAxis(smoothX, Vector3.up) * Quaternion.AngleAxis(smoothY, Vector3.right);
			if (mode == GameCamera.CameraMode.LimitFollow)
			{
				// At 60 fps the factor is about 16.7; Lerp clamps it to 1, so this mode snaps to
				// the target with no smoothing.
				smoothPosition = Vector3.Lerp(smoothPosition, target.position, deltaTime * 1000f);
			}
			else
			{
				smoothPosition = Vector3.Lerp(smoothPosition, target.position, deltaTime * param.speed);
			}
			position = smoothPosition + rotation * (param.targetOffset - Vector3.forward * param.distance);
			base.transform.position = position;
			base.transform.rotation = rotation;
		}

		public void UpdateFixedPoint(float deltaTime)
		{
			if (target == null || !Camera.enabled)
			{
				return;
			}
			// Distances are measured on the XZ plane only, so height differences between camera
			// and target are ignored.
			Vector2 targetPosition = new Vector2(target.position.x, target.position.z);
			Vector2 position = new Vector2(base.transform.position.x, base.transform.position.z);
			bool inSector = SearchRange.IsPointInCircularSector(base.transform.position.x, base.transform.position.z, pointDir.x, pointDir.z, 100f, theta, target.position.x, target.position.z);
			float distance = Vector2.Distance(targetPosition, position);
			// Too far drifts the rig toward param.to and too close drifts it back toward
			// param.from; between minDistance and maxDistance it stays put.
			if (distance > param.maxDistance)
			{
				base.transform.position = Vector3.MoveTowards(base.transform.position, param.to, deltaTime * param.speed);
				Debug.Log("距離大於 : " + distance);
			}
			else if (distance < param.minDistance)
			{
				base.transform.position = Vector3.MoveTowards(base.transform.position, param.from, deltaTime * param.speed);
				Debug.Log("距離小於 : " + distance);
			}
			// The camera only turns to the target while the target lies in the sector of radius
			// 100 and angle theta in front of the rig.
			if (inSector)
			{
				base.transform.LookAt(target.position + param.targetOffset);
			}
		}

		public void UpdatePoint(float deltaTime)
		{
			if (Camera.enabled)
			{
				base.transform.localPosition = param.positioning;
				base.transform.localEulerAngles = param.spin;
			}
		}

		public void UpdateCustom(float deltaTime)
		{
			if (target)
			{
				base.transform.LookAt(target.position + param.targetOffset);
			}
		}

		private float ClampAngle(float angle, float min, float max)
		{
			if (angle < -360f)
			{
				angle += 360f;
			}
			if (angle > 360f)
			{
				angle -= 360f;
			}
			return Mathf.Clamp(angle, min, max);
		}

		private float ClampDistance(float dis, float min, float max)
		{
			return Mathf.Clamp(dis, min, max);
		}

		private GameCamera.CameraMode modeTemp = GameCamera.CameraMode.Custom;

		private Transform targetTemp = null;

		private bool waitFlag = false;

		private Action ShakeComplete;

		/// <summary>
		/// While a shake is running, a second call does not shake and just invokes its own callback
		/// at once. The saved mode and target come back in OnShakeComplete, which fires after every
		/// yoyo loop has finished.
		/// </summary>
		public void ShakeCamera(float duration, float level, int vibrato, float random, bool snapping, bool fadeOut, int loop, Action oncomplete)
		{
			if (!waitFlag)
			{
				modeTemp = Mode;
				targetTemp = target;
				Mode = GameCamera.CameraMode.Custom;
				target = null;
				waitFlag = !waitFlag;
				ShakeComplete = oncomplete;
			}
			else
			{
				oncomplete?.Invoke();
				return;
			}
			base.transform.DOShakePosition(duration, level, vibrato, random, snapping, fadeOut).OnComplete(OnShakeComplete).SetLoops(loop, LoopType.Yoyo).SetAutoKill(true);
		}

		public void OnShakeComplete()
		{
			waitFlag = false;
			Mode = modeTemp;
			target = targetTemp;
			ShakeComplete?.Invoke();
		}

		public void StopShake()
		{
			base.transform.DOKill(true);
		}

		public void PauseShake()
		{
			base.transform.DOPause();
		}

		public void ResumeShake()
		{
			base.transform.DOPlay();
		}

		/// <summary>
		/// Steps pixelateAmount each frame: fading in with amount 10 and duration 1, count 0.25
		/// gives (0.75 × 10) truncated to 7 plus 1, which is 8, ending at 1; fading out rises from
		/// 0 to amount.
		/// </summary>
		public IEnumerator Pixlate(bool isIn, float duration, int amount, Action OnComplete)
		{
			beautify.blur = false;
			float count = 0f;
			while (true)
			{
				count += Time.deltaTime;
				if (count >= duration)
				{
					beautify.pixelateAmount = ((!isIn) ? amount : 1);
					break;
				}
				if (isIn)
				{
					beautify.pixelateAmount = (int)((1f - count / duration) * (float)amount) + 1;
				}
				else
				{
					beautify.pixelateAmount = (int)(count / duration * (float)amount);
				}
				yield return null;
			}
			OnComplete?.Invoke();
			yield return null;
		}

		/// <summary>
		/// Blurring in runs blurIntensity from blurValue down to 0 and then switches blur off;
		/// blurring out raises it to blurValue and leaves blur on.
		/// </summary>
		public IEnumerator Blur(bool isIn, float duration, Action OnComplete, float blurValue = 2f)
		{
			float count = 0f;
			beautify.blur = true;
			while (true)
			{
				count += Time.deltaTime;
				if (count >= duration)
				{
					beautify.blurIntensity = ((!isIn) ? blurValue : 0f);
					break;
				}
				if (isIn)
				{
					beautify.blurIntensity = (1f - count / duration) * blurValue;
				}
				else
				{
					beautify.blurIntensity = count / duration * blurValue;
				}
				yield return null;
			}
			if (isIn)
			{
				beautify.blur = false;
			}
			OnComplete?.Invoke();
			yield return null;
		}
	}
}

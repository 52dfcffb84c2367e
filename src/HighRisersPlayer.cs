/*
 * Runs a side-scrolling climber. Each frame it moves the body sideways, turns clicks, touches or
 * the W key into fixed-height hops, lifts the camera and reports height to HighRisersManager.
 * Trigger and collision handlers react to tagged objects: walls reverse the run, ground re-arms
 * the jump and can start a timed floor collapse, pads teleport the player up or down, and an end
 * marker plays the finish. Falling 10 units below the camera switches to a parachute and asks the
 * manager to return, while Continue revives the player above the camera. Most sequences clear
 * _isupdate and change Time.timeScale, then restore both from delayed callbacks or tween
 * completions.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using DragonBones;
using UnityEngine.EventSystems;

public class HighRisersPlayer : MonoBehaviour
{
	/// <summary>
	/// Horizontal speed in units per second. Its sign is the running direction, flipped together
	/// with _dir in ChangeDirection.
	/// </summary>
	[SerializeField] private float _playerspeed;
	/// <summary>
	/// Scratch position that Continue fills with the camera x and the camera y plus 5.
	/// </summary>
	private Vector3 _maxplayerhigh;
	private UnityArmatureComponent _playerDB;
	[SerializeField] private ParticleSystem[] _texiao;
	/// <summary>
	/// Arms the fall check in Update. It is cleared once the player drops 10 units below the camera
	/// and set again by Continue.
	/// </summary>
	private bool _isFail = true;
	/// <summary>
	/// Gates all of Update. Teleports, Continue and the end trigger clear it, and their later
	/// callbacks set it back.
	/// </summary>
	private bool _isupdate;
	/// <summary>
	/// Every jump sets this to 2 and Update drains it at 5 per second. About 0.4 s after the last
	/// jump, the jump tuning resets.
	/// </summary>
	private float _timeOnClick;
	private bool _drop = false;
	[SerializeField] private AudioSource _run;
	private bool _camerafollowing = false;
	/// <summary>
	/// Allows one jump per ground contact. Jump clears it and touching a "Ground " object sets it
	/// again.
	/// </summary>
	private bool _isjump = true;
	[SerializeField] private GameObject _deliveryUpDB;      // 向上滑动
	[SerializeField] private GameObject _deliveryDownDB;    // 有下滑动

	/// <summary>
	/// 失败高度
	/// </summary>
	private float _failHigh;

	/// <summary>
	/// Grows by 5 × deltaTime per jump and falls back to 1.5 after a pause. Above 16, each jump
	/// extends the background twice. A "Multistage" pickup holds it at 3 for five seconds.
	/// </summary>
	private float _force = 1.5f;
	/// <summary>
	/// Duration of the hop tween. It shrinks with each jump while above 0.15 and returns to 0.2
	/// after a pause.
	/// </summary>
	private float _jumpTime = 0.25f;
	/// <summary>
	/// Hop target, of which only y is used. It starts 2 above the spawn, then sits 2.5 above the
	/// last ground touched.
	/// </summary>
	Vector3 v;

	/// <summary>
	/// Magnitude of _playerspeed saved on failure, so Continue can multiply the crawl speed of ±1
	/// back to full.
	/// </summary>
	private float _continueSpeed;

	private float _droptime;

	private float _maxHigh;

	/// <summary>
	/// Set false by OnDestroy, so the delayed Multistage reset leaves the child particle alone.
	/// </summary>
	private bool _ondestroy = true;

	/// <summary>
	/// Facing, +1 or -1. It is used as the x scale and applied by SetPlayerSpeed.
	/// </summary>
	private int _dir = 1;

	/// <summary>
	/// True when the last camera-follow marker lay to the player's right, so the camera leads on
	/// that side.
	/// </summary>
	private bool _cameraDir;

	[SerializeField] private AudioSource _land;
	/// <summary>
	/// Delay before Delivery makes the collider solid again: 0.3 s going up, 0.1 s going down.
	/// </summary>
	private float _time;
	private float _time1;

	/// <summary>
	/// 是否上升
	/// </summary>
	private bool _isDir = true;

	/// <summary>
	/// 降落伞着色
	/// </summary>
	[SerializeField] private SpriteRenderer _mask;
	[SerializeField] private UnityArmatureComponent _endDB;

	[SerializeField] private ParticleSystem _fragmentTexiao; // 碎片特效

	private void Start()
	{
		// When effects are muted, the run and land sources are disabled outright instead of
		// silenced.
		if(Singleton<AudioManager>.Instance.IsMuteEffect()) {
			_run.gameObject.SetActive(false);
			_land.gameObject.SetActive(false);
		}
		v = transform.position + new Vector3(0, 2);
		_isupdate = true;
		Input.multiTouchEnabled = true;
		_playerDB = transform.GetChild(0).GetComponent<UnityArmatureComponent>();
		// Every completed one-shot animation on the child armature, such as "Jump2", falls back to
		// looping "Run".
		_playerDB.AddDBEventListener(DragonBones.EventObject.COMPLETE, OnRun);
	}

	private void OnRun(string type, DragonBones.EventObject eventObject)
	{
		_playerDB.animation.Play("Run", 0);
	}

	private void Update()
	{
		if(!_isupdate) {
			return;
		}
		transform.position += Vector3.right * _playerspeed * Time.deltaTime;
		// Input over any UI graphic is ignored, so pressing buttons does not jump.
		if(!CheckGuiRaycastObjects())
		{
			OnClick();
		}
		SetHighText();
		if(_timeOnClick > 0) {
			_timeOnClick -= Time.deltaTime * 5;
		}
		else {
			// A land pitch other than 1 marks tuning that jumps have drifted, so all four values
			// return to their defaults together.
			if(_land.pitch != 1f) {
				_force = 1.5f;
				_playerDB.animation.timeScale = 1;
				_jumpTime = 0.2f;
				_land.pitch = 1;
			}
		}
		if(_isFail) {
			SetCamera();
			_failHigh = Camera.main.transform.position.y - transform.position.y;
			// Example: with the camera at y 20 and the player at 9.5, the gap is 10.5, which
			// triggers the parachute.
			if(_failHigh >= 10) {
				_isFail = false;
				_run.Stop();
				Singleton<AudioManager>.Instance.PlayEffect("降落伞");
				Camera.main.transform.DOMove(transform.position - new Vector3(0, 0, 10), 0.5f);
				transform.GetChild(0).gameObject.SetActive(false);
				transform.Find("跳伞").gameObject.SetActive(true);
				GetComponent<Rigidbody2D>().velocity = Vector3.zero;
				GetComponent<Rigidbody2D>().gravityScale = 0.2f;
				_continueSpeed = Math.Abs(_playerspeed);
				// Dividing by the magnitude keeps the direction but slows the player to 1. For
				// example, -3 becomes -1, and Continue later multiplies it back to -3.
				_playerspeed /= _continueSpeed;
				SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => {
					_run.Stop();
					HighRisersManager.Instance.SetReturn();
				});
			}
		}
	}

	/// <summary>
	/// 继续
	/// </summary>
	public void Continue()
	{
		// Revives after a failure. The player is placed 5 above the camera centre and launched
		// upward at 8, with the collider as a trigger for 0.5 s so it passes through platforms.
		// Time runs at 0.9 and Update pauses for 0.5 s, after which the saved speed is restored.
		_isFail = true;
		transform.GetChild(0).gameObject.SetActive(true);
		transform.Find("跳伞").gameObject.SetActive(false);
		GetComponent<Rigidbody2D>().gravityScale = 2;
		Singleton<AudioManager>.Instance.PlayEffect("反弹1");
		Singleton<AudioManager>.Instance.PlayEffect("win");
		_camerafollowing = false;
		gameObject.SetActive(true);
		_maxplayerhigh.x = Camera.main.transform.position.x;
		_maxplayerhigh.y = Camera.main.transform.position.y + 5;
		transform.position = _maxplayerhigh;
		CreateTeXiao(transform.position, 1);
		HighRisersManager.Instance.Delivery(transform.position, 4);
		GetComponent<BoxCollider2D>().isTrigger = true;
		GetComponent<Rigidbody2D>().velocity = new Vector2(0, 8);
		SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () => {
			GetComponent<BoxCollider2D>().isTrigger = false;
		});
		Camera.main.transform.DOMoveY(transform.position.y + 6.5f, 0.5f);
		Time.timeScale = 0.9f;
		_isupdate = false;
		SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () => {
			Time.timeScale = 1;
			_isupdate = true;
			_playerspeed *= _continueSpeed;
		});
	}

	/// <summary>
	/// 按钮镇者
	/// </summary>
	/// <returns></returns>
	private bool CheckGuiRaycastObjects()
	{
		// Raycasts the mouse position against UIObjectMask's GraphicRaycaster, and any hit counts
		// as the pointer being over UI.
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.pressPosition = Input.mousePosition;
		eventData.position = Input.mousePosition;
		var list = new System.Collections.Generic.List<RaycastResult>();
		UIObjectMask.Instance.GraphicRaycaster.Raycast(eventData, list);
		return list.Count > 0;
	}


	/// <summary>
	/// 速度设置
	/// </summary>
	public void SetPlayerSpeed(float speed)
	{
		// The argument is a magnitude. Multiplying by _dir keeps the current facing, so _dir -1
		// and speed 4 give -4.
		_playerspeed = speed * _dir;
	}

	public void SetDrop(bool drop, float droptime, float maxHigh)
	{
		_drop = drop;
		_droptime = droptime;
		_maxHigh = maxHigh;
	}

	private void SetHighText()
	{
		if(transform.position.y >= 0) {
			// Height shown is y divided by 1.5, so y 30 reads 20. Below zero it shows 0.
			float high = transform.position.y / 1.5f;
			HighRisersManager.Instance.SetHighText(high);
		}
		else{
			HighRisersManager.Instance.SetHighText(0);
		}
		
	}

	private void OnClick()
	{
		// W uses GetKey and fires every held frame, and several new touches can arrive in one
		// frame. Only the first call acts, because Jump clears _isjump.
		if(Input.GetMouseButtonDown(0) || Input.GetKey("w")) {
			Jump(Input.mousePosition);
		}
		if(Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					Jump(Input.GetTouch(i).position);
				}
			}
		}
    }

	private void SetCamera()
	{
		// The camera y only rises, lerping toward 6 above the player at a factor of 4 × deltaTime,
		// which is about 0.067 per frame at 60 fps.
		if(transform.position.y > 0) {
			if(transform.position.y + 6 > Camera.main.transform.position.y) {
				var v = Camera.main.transform.position;
				v.y = Mathf.Lerp(v.y, transform.position.y + 6, 0.2f * Time.deltaTime * 20);
				Camera.main.transform.position = v;
			}
		}
		// Horizontal follow runs only while a marker has toggled it on, leading 4.2 units on the
		// _cameraDir side.
		if(_camerafollowing) {
			var v = Camera.main.transform.position;
			if(_cameraDir) {
				v.x = Mathf.Lerp(v.x, transform.position.x + 4.2f, 0.2f * Time.deltaTime * 10);
			}
			else {
				v.x = Mathf.Lerp(v.x, transform.position.x - 4.2f, 0.2f * Time.deltaTime * 10);
			}
			Camera.main.transform.position = v;
		}
	}

	/// <summary>
	/// A hop is a linear tween of y to v.y, not a physics impulse. Velocity is zeroed and the
	/// collider made a trigger during the tween so the player rises through platforms, becoming
	/// solid again on completion.
	/// </summary>
	private void Jump(Vector3 pos)
	{
		if(_isjump) {
			_run.Stop();
			_playerDB.animation.Play("Jump2", 1);
			var texiao = Instantiate(_texiao[2]);
			// The tap effect is placed 10 units in front of the camera at the tap point and
			// parented to the camera so it scrolls with the view.
			texiao.transform.position = Camera.main.ScreenToWorldPoint(pos + new Vector3(0, 0, 10));
			texiao.transform.parent = Camera.main.transform;
			texiao.Play();
			Destroy(texiao.gameObject, 3);
			_timeOnClick = 2;
			_land.Play();
			// Each jump raises the pitch and force and speeds up the animation while _jumpTime
			// stays above 0.15. Quick taps give ever faster hops until Update's reset.
			_land.pitch += Time.deltaTime * 2;
			_force += Time.deltaTime * 5;
			if(_jumpTime > 0.15f) {
				_playerDB.animation.timeScale += Time.deltaTime;
				_jumpTime -= Time.deltaTime;
			}
			_isjump = false;
			GetComponent<BoxCollider2D>().isTrigger = true;
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			transform.DOMoveY(v.y, _jumpTime).SetEase(Ease.Linear)
				.onComplete = () => {
					GetComponent<BoxCollider2D>().isTrigger = false;
				};
			// The background grows once per jump, twice when _force exceeds 16, and not at all
			// while the camera follows sideways.
			if(!_camerafollowing) {
				HighRisersManager.Instance.AddBGLength(transform.position.y);
				if(_force > 16) {
					HighRisersManager.Instance.AddBGLength(transform.position.y);
				}
			}
		}
	}

	/// <summary>
	/// Teleports 17 × dir vertically. The sprite shrinks and Update freezes at time scale 0.2.
	/// After 0.2 s the y is clamped to between -2.8 and _maxHigh, and x resets to 0 when clamped.
	/// Example: y 10 with dir -1 gives -7, which becomes (0, -2.8).
	/// </summary>
	private void Delivery(int dir)
	{
		_run.Stop();
		_camerafollowing = false;
		GetComponent<BoxCollider2D>().enabled = false;
		_isupdate = false;
		Time.timeScale = 0.2f;
		transform.GetChild(0).DOScale(0, 0.2f);
		SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.2f, () => {
			transform.position += Vector3.up * 17 * dir;
			if(transform.position.y < -2.8f) {
				transform.position = new Vector3(0, -2.8f);
			}
			if(transform.position.y > _maxHigh) {
				transform.position = new Vector3(0, _maxHigh);
			}
			GetComponent<BoxCollider2D>().isTrigger = true;
			// After a further 0.2 s the player is pushed up at 16 or down at 5, and the camera
			// springs to 6.5 above. Normal play, and a hop target 2.5 above, resume only when that
			// camera tween completes.
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.2f, () => {
				HighRisersManager.Instance.Delivery(transform.position, 2);
				Time.timeScale = 0.3f;
				if(dir > 0) {
					_time = 0.3f;
					GetComponent<Rigidbody2D>().velocity = new Vector2(0, 16);
				}
				else{
					_time = 0.1f;
					GetComponent<Rigidbody2D>().velocity = new Vector2(0, -5);
				}
				SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_time, () => {
					transform.GetChild(0).DOScale(0.45f, 0.3f);
					GetComponent<BoxCollider2D>().enabled = true;
					GetComponent<BoxCollider2D>().isTrigger = false;
				});
				CreateTeXiao(transform.position, 0);
				Singleton<AudioManager>.Instance.PlayEffect("反弹1");
				Camera.main.transform.DOMove(transform.position + new Vector3(0, 6.5f, -10), 0.5f).SetEase(Ease.OutElastic)
					.onComplete = () => {
						v.y = transform.position.y + 2.5f;
						_camerafollowing = false;
						_isupdate = true;
						Time.timeScale = 1;
					};
			});
		});
	}

	/// <summary>
	/// Teleport used by up pads. The player is hidden while _mask fades to 0.7, then moved 20 × dir
	/// with the same clamping and revealed as the mask fades out. For example, y 5 becomes 25
	/// unless _maxHigh is lower.
	/// </summary>
	private void Delivery1(int dir)
	{
		_isupdate = false;
		_run.Stop();
		_camerafollowing = false;
		GetComponent<BoxCollider2D>().enabled = false;
		gameObject.SetActive(false);
		_mask.DOFade(0.7f, 0.7f).onComplete = () => {
			gameObject.SetActive(true);
			_mask.DOFade(0, 1).SetEase(Ease.InCubic);
			transform.position += Vector3.up * 20 * dir;
			if(transform.position.y < -2.8f) {
				transform.position = new Vector3(0, -2.8f);
			}
			if(transform.position.y > _maxHigh) {
				transform.position = new Vector3(0, _maxHigh);
			}
			GetComponent<BoxCollider2D>().isTrigger = true;
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.2f, () => {
				HighRisersManager.Instance.Delivery(transform.position, 4);
				Time.timeScale = 0.6f;
				if(dir > 0) {
					_time1 = 0.5f;
					GetComponent<Rigidbody2D>().velocity = new Vector2(0, 8);
				}
				else {
					_time1 = 0.1f;
					GetComponent<Rigidbody2D>().velocity = new Vector2(0, -5);
				}
				SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_time1, () => {
					GetComponent<BoxCollider2D>().enabled = true;
					GetComponent<BoxCollider2D>().isTrigger = false;
				});
				SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.2f, () => {
					// This callback runs 1.2 s later and may find the player already destroyed.
					if(this == null) {
						return;
					}
					v.y = transform.position.y + 2.5f;
					_isupdate = true;
					Time.timeScale = 1;
					_camerafollowing = false;
				});
				CreateTeXiao(transform.position, 1);
				Singleton<AudioManager>.Instance.PlayEffect("反弹1");
				Singleton<AudioManager>.Instance.PlayEffect("win");
				Camera.main.transform.position = transform.position + new Vector3(0, 6.5f, -10);

			});
		};
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Ground ")
		{
			
		}
	}

	/// <summary>
	/// Tags are tested one after another, not exclusively. While hopping the collider is a trigger,
	/// so walls and ground arrive here as well as in OnCollisionEnter2D.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if(collision.tag == "End") {
			Camera.main.transform.DOMove(transform.position - new Vector3(0, 0, 10), 1);
			Camera.main.DOFieldOfView(60, 2);
			_playerDB.gameObject.SetActive(false);
			_endDB.gameObject.SetActive(true);
			_endDB.animation.Play("Transform", 1);
			Singleton<AudioManager>.Instance.PlayEffect("变身 1");
			// FlyIdle and the end object's first-child particle start only after the one-shot
			// "Transform" animation's full length. SetNext follows at 4 s, and the body turns
			// static to stop it falling.
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_endDB.animation.lastAnimationState.totalTime, () => {
				_endDB.animation.Play("FlyIdle", 0);
				collision.transform.GetChild(0).transform.position = transform.position;
				collision.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
			});
			Singleton<AudioManager>.Instance.PlayEffect("拿到奖牌");
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () => {
				HighRisersManager.Instance.SetNext();
			});
			GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
			_isupdate = false;
		}
		if(collision.tag == "Multistage") {
			Destroy(collision.gameObject);
			// A pickup sets force to 3 and plays the trail particle on child 1 for five seconds.
			_force = 3;
			transform.GetChild(1).GetComponent<ParticleSystem>().Play();
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5, () => {
				if(_ondestroy) {
					transform.GetChild(1).GetComponent<ParticleSystem>().Stop();
					_force = 1.5f;
				}
			});
		}
		if(collision.tag == "DeliveryUp") {
			_deliveryUpDB.gameObject.SetActive(true);
			// The pad armature slides in and plays once, then slides out after its length and is
			// parked hidden at x -15 for the next pad.
			_deliveryUpDB.transform.DOLocalMove(new Vector3(0, 0, 7), 0.5f);
			UnityArmatureComponent db = _deliveryUpDB.transform.GetComponentInChildren<UnityArmatureComponent>();
			db.animation.Play("Idle", 1);
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(db.animation.lastAnimationState.totalTime, () => {
				_deliveryUpDB.transform.DOLocalMove(new Vector3(15, 0, 10), 0.5f).onComplete = () => {
					_deliveryUpDB.transform.localPosition = new Vector3(-15, 0);
					_deliveryUpDB.gameObject.SetActive(false);
				};
			});
			transform.DOMove(collision.transform.position, 0.1f);
			CreateTeXiao(collision.transform.position, 1);
			Singleton<AudioManager>.Instance.PlayEffect("反弹1");
			Singleton<AudioManager>.Instance.PlayEffect("win");
			Destroy(collision.gameObject);
			Delivery1(1);
		}
		if(collision.tag == "DeliveryDown") {
			_deliveryDownDB.gameObject.SetActive(true);
			_deliveryDownDB.transform.DOLocalMove(new Vector3(-0.5f, 0, 7), 0.1f);
			UnityArmatureComponent db = _deliveryDownDB.transform.GetComponentInChildren<UnityArmatureComponent>();
			db.animation.Play("Idle3", 1);
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(db.animation.lastAnimationState.totalTime, () => {
				_deliveryDownDB.transform.DOLocalMove(new Vector3(15, 0, 10), 0.5f).onComplete = () => {
					_deliveryDownDB.transform.localPosition = new Vector3(-15, 0);
					_deliveryDownDB.gameObject.SetActive(false);
				};
			});
			transform.DOMove(collision.transform.position, 0.1f);
			CreateTeXiao(collision.transform.position, 0);
			Singleton<AudioManager>.Instance.PlayEffect("向下传送");
			Singleton<AudioManager>.Instance.PlayEffect("反弹1");
			Destroy(collision.gameObject);
			Delivery(-1);
		}
		if(collision.gameObject.tag == "Wall") {
			ChangeDirection();
		}
		if (collision.gameObject.tag == "Ground ")
		{
			_isjump = true;
			v.y = collision.gameObject.transform.position.y + 2.5f;
		}
		if(collision.tag == "CameraFollowing ") {
			// Each marker flips horizontal following once, then is destroyed. When following
			// stops, the camera eases to a fixed offset of +3.6 or -7.1.
			_camerafollowing = !_camerafollowing;
			if(collision.transform.position.x > transform.position.x) {
				_cameraDir = true;
			}
			else {
				_cameraDir = false;
			}
			if(!_camerafollowing) {
				if(_cameraDir) {
					Camera.main.transform.DOMoveX(transform.position.x + 3.6f, 1);
				}
				else {
					Camera.main.transform.DOMoveX(transform.position.x - 7.1f, 1);
				}
			}
			Destroy(collision.gameObject);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Wall") {
			ChangeDirection();
		}
		if (collision.gameObject.tag == "Ground ")
		{
			_run.Play();
			_isjump = true;
			v.y = collision.gameObject.transform.position.y + 2.5f;
			// On collapsing levels, every floor except one named "铁" shakes the camera and
			// flashes. It is destroyed after _droptime, with fragments only on floors whose x
			// scale is at least 1.
			if(_drop) {
				if(collision.gameObject.name == "铁") {
					return;
				}
				Camera.main.transform.DOPunchRotation(new Vector3(0.3f, 0, 0), 0.1f, 10, 1).onComplete = () => {
					Camera.main.transform.rotation = Quaternion.Euler(Vector3.zero);
				};
				if(collision.transform.localScale.x >= 1) {
					ParticleSystem fragment = Instantiate(_fragmentTexiao);
					fragment.transform.parent = collision.transform;
					fragment.transform.localPosition = new Vector3(0, -0.2f);
				}
				collision.gameObject.GetComponent<SpriteRenderer>().material.DOFade(0.5f, 0.5f).SetLoops(-1);
				Destroy(collision.gameObject, _droptime);
				// The floor's own copy of the material goes with it, and its flashing tween with that.
				Destroy(collision.gameObject.GetComponent<SpriteRenderer>().material, _droptime);
			}
		}
	}

	private void ChangeDirection()
	{
		// _isDir locks out flips for 0.3 s, so a wall reported by both trigger and collision, or
		// on successive frames, reverses the player only once.
		if(_isDir) {
			_isDir = false;
			_playerDB.animation.Play("Jump2", 1);
			Singleton<AudioManager>.Instance.PlayEffect("kick");
			_dir *= -1;
			_playerspeed *= -1;
			transform.localScale = new Vector3(_dir, 1, 1);
			SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.3f, () => {
				_isDir = true;
			});
		}
	}

	/// <summary>
	/// 创建碰撞特效
	/// </summary>
	private void CreateTeXiao(Vector3 pos, int species)
	{
		// species indexes _texiao. Indexes 0 and 1 serve landings and teleports, and 2 serves
		// taps. Each copy is destroyed after 3 s.
		ParticleSystem texiao = Instantiate(_texiao[species]);
		texiao.transform.position = pos;
		texiao.Play();
		Destroy(texiao.gameObject, 3);
	}

	private void OnDestroy()
	{
		_ondestroy = false;
	}
}

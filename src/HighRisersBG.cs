/*
 * Builds a climbing tower of wall segments as children of this object, placing each new one at the
 * running position _bgX/_bgY and stepping that position upward, and adds an end piece once the
 * height passes _endY. StartAddLength lays down a run of segments, and AddLength adds one more per
 * call. When AddLength is called with b true, it also removes old segments from the bottom as the
 * player climbs. The carried-over index _ran picks the next wall prefab. SetFault lets it
 * sometimes jump to indexes 4 to 8, which move the position by larger offsets. Delivery clears
 * every child and rebuilds around the player after a short delay.
 */
using DG.Tweening;
using UnityEngine;

public class HighRisersBG : MonoBehaviour
{

    [SerializeField]
    private GameObject[] _walls;
    [SerializeField]
    private GameObject _end;
    [SerializeField]
    private int _bglength;
    private float _bgY,_bgX;
    private int _hith;
    [SerializeField]
    private Sprite[] _decorates;
    private GameObject _child;

    [SerializeField]
    private GameObject[] _prop;

    private int _ran = 0;
    private bool _fault = false;
    private float _endY = 50;
    private bool _isEnd = false;
    private bool _propbool = false;
    // Start is called before the first frame update
    void Start()
    {
        // Starts the tower at local (0, 4.5). A safety of -1 never equals a loop index, so _ran is
        // not forced to 0 here.
        StartAddLength(0,4.5f,-1);
    }

    /// <summary>
    /// safety is the loop index at which _ran is forced to 0, so that segment uses wall prefab 0.
    /// For example, Delivery passing x = 3 makes the fourth segment prefab 0.
    /// </summary>
    public void StartAddLength(float x,float y,int safety)
    {
        _isEnd = false;
        _bgY = y;
        _bgX = x;
        for (int i = 0; i < _bglength; i++)
        {
            if(i == safety)
            {
                _ran = 0;
            }
            // Passing false skips both the random fault pick and the bottom trimming.
            AddLength(false, 0);
        }
    }

    public void DesChild()
    {
        // Destroy takes effect at the end of the frame, so childCount and the indexes stay fixed
        // during this loop and it reaches every child.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void SetFault(bool fault)
    {
        _fault = fault;
        // Props are switched on and off together with fault segments.
        _propbool = fault;
    }

    public void AddLength(bool b,float playerY)
    {
        if (_fault)
        {
            if(b)
            {
                // Only when b is true, the int Range(0, 10) returns 9 one time in ten. Half of
                // those pick 4 or 5, and the rest pick 6, 7 or 8.
                if (Random.Range(0, 10) >= 9)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        _ran = Random.Range(4, 6);
                    }
                    else
                    {
                        _ran = Random.Range(6, 9);
                    }
                }
            }

        }
        // At most 30 children are built, and nothing more is added after the end piece.
        if (transform.childCount < 30&& !_isEnd)
        {
            // With the level 0 settings, _endY is 75, so the end piece replaces the first segment
            // whose _bgY would exceed 75.
            if (_bgY > _endY)
            {
                _isEnd = true;
                GameObject w = Instantiate(_end);
                w.transform.parent = transform;
                w.transform.localPosition += new Vector3(_bgX, _bgY);
                return;
            }
            else
            {
                // _ran must be a valid index into _walls at this point.
                GameObject g = Instantiate(_walls[_ran]);
                // About one segment in three gets a random decoration sprite. It sits at a random
                // x in [-3.5, 3.5] inside the segment and fades to half alpha over 0.1 s.
                if(Random.Range(0, 3) == 0)
                {
                    GameObject d = new GameObject("decorates");
                    SpriteRenderer s = d.AddComponent<SpriteRenderer>();
                    s.sprite = Instantiate(_decorates[Random.Range(0,_decorates.Length)]);
                    s.sortingOrder = 11;
                    d.transform.parent = g.transform;
                    d.transform.localPosition = new Vector3(Random.Range(-3.5f, 3.5f), 0);
                    s.DOFade(0.5f,0.1f);
                }
                // Prop runs before the new segment is parented, so it sees the child count as it
                // was before this segment.
                Prop();
                g.transform.parent = transform;
                g.transform.localPosition += new Vector3(_bgX, _bgY);
                // The large-index segments move the position by fixed offsets, some of them
                // sideways. They also clear b, so no trimming happens on this call.
                if (_ran >=4)
                {
                    b = false;
                    switch (_ran)
                    {
                        case 4:
                            _bgY += 6f;
                            _bgX += -24.9f;
                            break;
                        case 5:
                            _bgY += 10.5f;
                            _bgX += 29.3f;
                            break;
                        case 6:
                            _bgY += 9;
                            break;
                        case 7:
                            _bgY += 12;
                            break;
                        case 8:
                            _bgY += 12;
                            break;
                    }

                }
                else
                {
                    // Ordinary segments step 1.5 units up.
                    _bgY += 1.5f;
                }
                // Picks 1, 2 or 3, different from the index just used. After 0 or 4 to 8, any of
                // the three can come up.
                int i = 0;
                do
                {
                    i = Random.Range(1,4);
                } while (_ran == i); 
                _ran = i;
                _hith += 1;
                // Every tenth segment placed forces prefab 0 next, for example after _hith reaches
                // 10, 20 or 30.
                if (_hith%10 == 0)
                {
                    _ran = 0;
                }

            }

        }
        if (b)
        {
            // Child 0 is the oldest, lowest segment. Once the player is 20 units above it, the
            // segment tracked last time is destroyed and the next one is tracked instead. Because
            // Destroy is deferred, the destroyed one still sits at index 0 during this call, so
            // index 1 is taken.
            Transform t = transform.GetChild(0);
            if (playerY - t.position.y >= 20)
            {
                if(_child != null)
                { 
                Destroy(_child.gameObject);
                t = transform.GetChild(1);
                }

                _child = t.gameObject;
            }
        }
    }

    public void SetEnd(float endY)
    {
        _endY = endY;
    }

    /// <summary>
    /// Delivery resets the tenth-segment counter, clears the tower and rebuilds 30 segments from 2
    /// units below the player. The 0.2 s wait lets the deferred destroys finish, so the 30-child
    /// cap does not block the rebuild.
    /// </summary>
    public void Delivery(Vector3 playerpos, int x)
    {
        _hith = 0;
        DesChild();
        _bglength = 30;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.2f, () => {
            _ran = Random.Range(1, 4);
            StartAddLength(playerpos.x, playerpos.y - 2, x);
        });
    }

    private void Prop()
    {
        if (_propbool)
        {
            // One call in ten, when enabled and at least 25 children exist, spawns a random prop.
            // It goes at the world position of child 19 to 24, shifted by -2 to 1 on x, since the
            // int Range excludes its max.
            int i = Random.Range(0, 100);
            if(i < 10)
            {
                int ii = Random.Range(-2, 2);
                if (transform.childCount >= 25)
                {
                    Vector3 v = transform.GetChild(Random.Range(19,25)).position + new Vector3(ii, 0, 0);
                    Instantiate(_prop[Random.Range(0, _prop.Length)]).transform.position = v;

                }
            }

        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}

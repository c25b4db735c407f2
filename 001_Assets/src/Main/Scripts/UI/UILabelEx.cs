/*
 * Animates a UILabel counting up by a given amount. AddValue reads the label's current number and
 * starts a TimeUtil call repeating every 0.01 seconds. Each tick adds a slice of the amount until
 * all of it is shown, then cancels the timer. A new AddValue while one is still running first
 * applies the unshown rest at once, so no increment is dropped.
 */
using UnityEngine;
using static Assets.Scripts.Public.Utils;


namespace Assets.Scripts.UI
{
    public class UILabelEx : MonoBehaviour
    {
        UILabel _label;
        /// <summary>
        /// Interval between ticks, in seconds.
        /// </summary>
        const float UpdateDuration   = 0.01f;

        int _currentValue;
        /// <summary>
        /// _addValue is the full increment, _addTmpValue the part not yet shown on the label.
        /// </summary>
        int _addValue;
        int _addTmpValue;

        /// <summary>
        /// -1 means no timer is running.
        /// </summary>
        int _timerId;
        /// <summary>
        /// Time over which one increment is meant to roll out; Init and Reset set it to 0.5
        /// seconds.
        /// </summary>
        float _secondAddPeriod = cfg.Consts.NumberRollTime;

        void Awake()
        {
            _label = gameObject.GetComponent<UILabel>();
            if (_label == null)
            {
                return;
            }
            Init();
        }

		void Start () 
        {
            
        }
	
		void Update ()
        {
	
		}


        void Destroy()
        {
            StopNumberTimer();
        }

        void Init()
        {
            _secondAddPeriod = .5f;
            _currentValue    = 0;
            _label.text      = "0";
            _timerId         = -1;
        }

        public void Reset()
        {
            _currentValue    = 0;
            _addValue        = 0;
            _addTmpValue     = 0;
            _secondAddPeriod = .5f;
            _label.text      = "0";
            StopNumberTimer();
        }

        public void AddValue(int addValue)
        {
            if (_addTmpValue > 0)
            {
                StepByStep( _addTmpValue);
            }
            // The start value is parsed from the label text, so the text must hold a plain integer
            // at this point.
            _currentValue     = int.Parse(_label.text);
            _addValue         = addValue;
            _addTmpValue      = addValue;

            StartNumberTimer();
        }

        /// <summary>
        /// If the label has gone, the timer is stopped instead.
        /// </summary>
        void StepByStep(int stepValue)
        {
            if (_label != null)
            {
                _currentValue += stepValue;
                _label.text = _currentValue.ToString();
            }
            else
            {
                StopNumberTimer();
            }
        }

        public void StartNumberTimer()
        {
            if (_timerId == -1)
            {
                _timerId = TimeUtil.RepeatCall(0, UpdateDuration, NumberTimer);
            }
        }

        public void StopNumberTimer()
        {
            if (_timerId == -1)
            {
                return; 
            }

            TimeUtil.CancelCall(_timerId);
            _timerId = -1;
        }

        /// <summary>
        /// Step per tick is 0.01 / 0.5 of the full amount, at least 1 and at most what remains:
        /// adding 1000 moves 20 per tick over 50 ticks, while adding 30 gives 0.6, truncated to 0
        /// and raised to 1, so 30 ticks. Zero or negative amounts are never applied.
        /// </summary>
        public void NumberTimer(params object[] args)
        {
            if (_addTmpValue > 0)
            {
                float percent = UpdateDuration / _secondAddPeriod;
                int setvalue = (int)(percent * _addValue);

                if (setvalue <= 0)
                {
                    setvalue = 1;
                }

                if (setvalue > _addTmpValue)
                {
                    setvalue = _addTmpValue;
                }

                _addTmpValue -= setvalue;

                if (_addTmpValue <= 0)
                {
                    StepByStep(setvalue);
                    StopNumberTimer();
                    return;
                }

                StepByStep(setvalue);

            }
        }
    }
}

/*
 * Keeps a list of integer samples and reports their minimum, average and maximum. Each is computed
 * on first read and cached until the next AddSample clears the three flags. Built with a positive
 * sample limit, the list works as a sliding window that drops its oldest values. The bool
 * constructor leaves the limit at zero, so the list grows without bound. An empty list reports 0
 * for all three.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using GARVARO.Infrastructure.Utils;

namespace GARVARO.Infrastructure
{
    public class MinAvgMax
    {
        public MinAvgMax(bool withSamples)
        {
            IsChipTemp = withSamples;
        }

        public MinAvgMax(int maxSamples)
        {
            _maxSamples = maxSamples;
        }

        public int SampleCount
        {
            get { return _samples.Count; }
        }

        public bool HasEnoughSamples
        {
            get { return SampleCount >= _maxSamples; }
        }

        public bool HasSamples
        {
            get { return SampleCount > 0; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsChipTemp { get; private set; }

        public int Min
        {
            get
            {
                if (!_minCalculated)
                {
                    _minCalculated = true;
                    _min = _samples.Count > 0 ? _samples.Min() : 0;
                }
                return _min;
            }
        }

        public int Avg
        {
            get
            {
                if (!_avgCalculated)
                {
                    _avgCalculated = true;
                    _avg = _samples.Count > 0 ? SafeConvert.ToInt32(_samples.Average()) : 0;
                }
                return _avg;
            }
        }

        public int Max
        {
            get
            {
                if (!_maxCalculated)
                {
                    _maxCalculated = true;
                    _max = _samples.Count > 0 ? _samples.Max() : 0;
                }
                return _max;
            }
        }

        bool _minCalculated;
        bool _avgCalculated;
        bool _maxCalculated;

        int _min = 0, _avg = 0, _max = 0;

        readonly int _maxSamples = 0;
        readonly List<int> _samples = new List<int>();

        public void AddSample(int value)
        {
            // Removes from the front until the count is below the limit, so after the add the
            // count equals the limit: with a limit of 3 and [1,2,3], adding 4 leaves [2,3,4]. A
            // zero or negative limit skips trimming, because HasEnoughSamples alone would then
            // always be true.
            while (_maxSamples > 0 && HasEnoughSamples)
                _samples.RemoveAt(0);

            _samples.Add(value);

            _minCalculated = false;
            _avgCalculated = false;
            _maxCalculated = false;
        }

        public int GetMinIndex()
        {
            // Gives the first position of the smallest value, e.g. 1 for [5,2,7,2]. On an empty
            // list Min is 0 and nothing matches, so the result is -1.
            return _samples.FindIndex(v => v == Min);
        }

        public int GetMaxIndex()
        {
            return _samples.FindIndex(v => v == Max);
        }
    }
}

/*
 * Holds the byte and file counters of one resource update and derives progress, a smoothed
 * transfer rate, remaining bytes and an estimated remaining time from them. The manager feeds it
 * every frame through UpdateDownloadingTotalSize, which accumulates newly arrived bytes. It also
 * samples it at a fixed interval through UpdateTransferRate, which folds those bytes into a moving
 * average and clears them. Init resets every counter and belongs before a new update starts.
 */
using UnityEngine;

public class ResourceDLFileInfo
{
    private float _fCurrentProgress;
    private int _iDownloadCnt;
    private int _iDownloadFinishCnt;
    private double _iDownloadTotalSize;
    private double _iDownloadFinishSize;
    /// <summary>
    /// Bytes counted as finished plus bytes already received for the file in progress;
    /// FTotalProgress and GetResidualByteCount compare it with _iDownloadTotalSize.
    /// </summary>
    private double _iDownloadingTotalSize;
    private float _waitTime;

    /// <summary>
    /// Bytes gained since the last UpdateTransferRate call; summed frame by frame and reset to zero
    /// by each sample.
    /// </summary>
    private double _currentDataTransferRate;
    /// <summary>
    /// Smoothed bytes per sample interval, not per second; GetTransferRatePerSec divides it by
    /// _waitTime.
    /// </summary>
    private double _dataTransferRate;
    private int _updateTransferRateCnt;

    private int _disconnectCnt;
    private float _disconnectStartTime;

    private bool _isUnzipping;

    public ResourceDLFileInfo()
    {
    }

    public void Init()
    {
        _fCurrentProgress = 0;
        _iDownloadCnt = 0;
        _iDownloadFinishCnt = 0;
        _iDownloadTotalSize = 0;
        _iDownloadFinishSize = 0;
        _iDownloadingTotalSize = 0;
        _currentDataTransferRate = 0;
        _dataTransferRate = 0;
        _updateTransferRateCnt = 0;
        _disconnectCnt = 0;
        _disconnectStartTime = 0;
        _isUnzipping = false;
    }

    public float FCurrentProgress
    {
        get { return _fCurrentProgress; }
        set { _fCurrentProgress = value; }
    }

    public int IDownloadCnt
    {
        get { return _iDownloadCnt; }
        set { _iDownloadCnt = value; }
    }

    public int IDownloadFinishCnt
    {
        get { return _iDownloadFinishCnt; }
        set { _iDownloadFinishCnt = value; }
    }

    public double IDownloadFinishSize
    {
        get { return _iDownloadFinishSize; }
        set { _iDownloadFinishSize = value; }
    }

    public double IDownloadingTotalSize
    {
        get { return _iDownloadingTotalSize; }
        set { _iDownloadingTotalSize = value; }
    }

    public double IDownloadTotalSize
    {
        get { return _iDownloadTotalSize; }
        set { _iDownloadTotalSize = value; }
    }

    public double CurrentDataTransferRate
    {
        get { return _currentDataTransferRate; }
        set { _currentDataTransferRate = value; }
    }

    public double DataTransferRate
    {
        get { return _dataTransferRate; }
    }

    public int UpdateTransferRateCnt
    {
        get { return _updateTransferRateCnt; }
    }

    public int DisconnecCnt
    {
        get { return _disconnectCnt; }
    }

    public float DisconnectStartTime
    {
        get { return _disconnectStartTime; }
    }

    public bool IsUnzipping
    {
        get { return _isUnzipping; }
        set { _isUnzipping = value; }
    }

    public double UpdateTransferRate(float waitTime)
    {
        // An interval with no new bytes leaves the average, the stored wait time and the sample
        // count untouched, so the rate does not decay while nothing arrives.
        if(_currentDataTransferRate != 0)
        {
            if(_dataTransferRate == 0)
            {
                _dataTransferRate = _currentDataTransferRate;
            }
            else
            {
                // Weights the new sample at 12%: with an average of 1000 and a new sample of 2000
                // the result is 240 + 880 = 1120.
                _dataTransferRate = _currentDataTransferRate * 0.12 + _dataTransferRate * 0.88;
            }

            _waitTime = waitTime;
            _currentDataTransferRate = 0;
            ++_updateTransferRateCnt;
        }

        return _dataTransferRate;
    }

    public void SetFileInfo(int cnt, double totalSize)
    {
        _iDownloadCnt = cnt;
        _iDownloadTotalSize = totalSize;
    }

    public void UpdateDownloadingTotalSize(float finSize, int curCnt, float curSize)
    {
        _iDownloadFinishSize = finSize;
        // curCnt is the number of files still before unzipping, so with 10 files and 3 remaining
        // this reports 7 finished.
        _iDownloadFinishCnt = _iDownloadCnt - curCnt;
        
        double DLSize = _iDownloadingTotalSize;
        _iDownloadingTotalSize = _iDownloadFinishSize + curSize;

        // Adds only the growth since the previous frame; UpdateTransferRate clears the sum, so it
        // covers the current sample interval.
        _currentDataTransferRate += (_iDownloadingTotalSize - DLSize);

        // A frame with no bytes so far in the current interval, while not unzipping, marks a
        // stall. The start time is taken only on the first stalled frame, so DisconnectStartTime
        // reports when the stall began; any gain or an unzip clears both.
        if(_isUnzipping == false && _currentDataTransferRate == 0)
        {
            if(_disconnectCnt == 0)
            {
                _disconnectStartTime = Time.time;
            }
            _disconnectCnt = 1;
        }
        else
        {
            _disconnectStartTime = 0;
            _disconnectCnt = 0;
        }
    }

    public float FTotalProgress()
    {
        float progress = 0;

        if(_iDownloadTotalSize != 0)
        {
            progress = (float)(_iDownloadingTotalSize / _iDownloadTotalSize);
        }

        // Caps progress at 1 so a downloading total above the planned total never shows more than
        // full; an unset total gives 0.
        return progress > 1 ? 1 : progress;
    }

    public double GetTransferRatePerSec()        //1秒あたりの転送速度
    {
        // Falls back to the manager's sample interval while no sample has stored a wait time.
        // Example: an average of 1120 bytes over 5 seconds gives 224 bytes per second.
        if(_waitTime == 0)
        {
            _waitTime = ResourceFileManager.TRANSRATE_INTERVAL;
        }

        return _dataTransferRate / (double)_waitTime;
    }

    public double GetResidualByteCount()         //残りデータ量
    {
        double size = _iDownloadTotalSize - _iDownloadingTotalSize;
        if(size < 0)
        {
            size = 0;
        }

        return size;
    }

    public double GetNecessaryTime()             //残り予想時間
    {
        double dataTransferRatePerSec = GetTransferRatePerSec();
        // Returns 0 instead of dividing by zero while no rate is known. Example: 2240 remaining
        // bytes at 224 bytes per second gives 10 seconds.
        if(dataTransferRatePerSec == 0)
        {
            return 0;
        }

        double remainingBytes = GetResidualByteCount();
        return (GetResidualByteCount()) / GetTransferRatePerSec();
    }
}

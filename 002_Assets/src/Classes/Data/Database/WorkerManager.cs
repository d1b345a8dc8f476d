/*
 * Runs IEnumerator coroutines by manual polling rather than through Unity's scheduler.
 * WorkerManager holds a list of Worker objects; its Update, which its owner calls once per frame,
 * steps each one and drops the ones that finish. A Worker advances its enumerator until it yields
 * something that is not an IEnumerator. A yielded IEnumerator becomes a nested Worker that must
 * finish before the outer one resumes. The static helpers build enumerators that wait on time, a
 * predicate or another worker.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WorkerManager
{

    private const int workerCountForAlert = 4;

    private List<Worker> _workers = new List<Worker>() ;

    public WorkerManager()
    {
    }

    public void Update()
    {
        // Walks backwards so that removing a finished worker does not skip the next one.
        for(int i = _workers.Count - 1; i >= 0; --i) {
            Worker item = _workers[i];
            if(!item.Update()) {
                _workers.Remove(item);
            }
        }
    }

    public Worker SetWorker(IEnumerator func)
    {
        Clear();
        return AddWorker(func);
    }

    public Worker AddWorker(IEnumerator func)
    {
        return AddWorker(func, false);
    }

	public Worker AddWorker(IEnumerator func, bool immediate)
	{
		// Past four queued workers this only logs an error; the new worker is still added.
		if(_workers.Count >= workerCountForAlert) {
			Debug.LogError("Too many workers are added.");
        }

        Worker worker = new Worker(func);
        _workers.Add(worker);
		// With immediate set, the first step runs now. If that step already finishes it, the
		// worker stays in the list until the next Update removes it.
		if(immediate) worker.Update();
        return worker;
	}

    public Worker AddWorker(IEnumerator func, int workerId)
	{
		if(_workers.Count >= workerCountForAlert) {
			Debug.LogError("Too many workers are added.");
        }

        Worker worker = new Worker(func);
        worker.workerId = workerId;
        _workers.Add(worker);
        return worker;
	}

    /// <summary>
    /// Removes only the most recently added worker with that id; ids default to 0.
    /// </summary>
    public void RemoveWorker(int removeId)
    {
        for(int i = _workers.Count - 1; i >= 0; --i) {
            if(_workers[i].workerId == removeId) {
                _workers.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveWorker(Worker worker)
    {
        _workers.Remove(worker);
    }

    public void Clear()
    {
        _workers.Clear();
    }


    public bool isEmpty {
        get {
            return _workers.Count == 0;
        }
    }
}


public class Worker
{
    private IEnumerator currentEnum = null;

    private Worker yieldWorker;

    private bool _completed = false;
    private int _workerId = 0;

    public Worker(IEnumerator func)
    {
        currentEnum = func;
    }

    /// <summary>
    /// Returns true while work remains. Yielding null or any non-enumerator value ends this frame's
    /// step. A yielded IEnumerator is wrapped and stepped in the same call, so nesting adds no
    /// extra frame.
    /// </summary>
    public bool Update()
    {
        while(true)
        {
            if(yieldWorker != null) {
                if(yieldWorker.Update()) {
                    return true;
                }
                else {
                    yieldWorker = null;
                    continue;
                }
            }


            if(!currentEnum.MoveNext()) {
                _completed = true;
                return false;
            }

            IEnumerator enumerator = currentEnum.Current as IEnumerator;
            if(enumerator != null) {
                yieldWorker = new Worker(enumerator);
                continue;
            }
            break;
        }
        return true;
    }


    /// <summary>
    /// Subtracts Time.deltaTime on each step, so it tracks real time only when stepped once per
    /// frame.
    /// </summary>
    public static IEnumerator WaitForSeconds(float seconds)
    {
        while(seconds > 0) {
            seconds -= Time.deltaTime;
            yield return null;
        }
    }

    public static IEnumerator WaitForTrue(Func<bool> pred)
    {
        while(!pred()) {
            yield return null;
        }
    }

    public static IEnumerator WaitForWorker(Worker worker)
    {
        while(!worker.completed) {
            yield return null;
        }
    }

    public bool completed {
        get { return _completed; }
    }

    public int workerId {
        get { return _workerId; }
        set { _workerId = value; }
    }
}

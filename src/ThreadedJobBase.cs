/*
 * Base for background jobs whose done flag is shared across threads. Every read and write of
 * IsDone takes the same lock. A caller polls Update, which runs OnFinished and returns true on
 * each call made while the flag is set.
 */
using UnityEngine;

public class ThreadedJobBase
{
    private object _ThreadIsFreeLock = new object();
    private bool _IsDone = false;


    public ThreadedJobBase() { }

    public bool IsDone {
        get {
            bool tmp;
            lock ( _ThreadIsFreeLock){
                tmp = _IsDone;
            }
            return tmp;
        }
        set {
            lock ( _ThreadIsFreeLock){
               _IsDone = value;
            }
        }
    }

    public virtual void Start()
    {
    }
    public virtual void Abort()
    {
        IsDone= true;
    }
    public virtual bool Update() {
        if (IsDone){
            OnFinished();
            return true;
        }
        return false;
    }

    protected virtual void ThreadFunction() { }
    protected virtual void OnFinished() { }


    private void Run()
    {
        ThreadFunction();
        IsDone = true;
    }
}

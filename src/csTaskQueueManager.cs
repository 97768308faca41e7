/*
 * Runs queued Func<int> tasks one at a time on a coroutine Task started in the constructor. Each
 * frame the task at the head is invoked again and is dequeued only when it returns 0, so any other
 * return keeps it running on later frames and blocks the tasks behind it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TorrinexUtils;

public class csTaskQueueManager
{
    private Queue<Func<int>> taskQueue = new Queue<Func<int>>();

    private Task updateTask;
    
    // ----------------------------------------------------
    // Construct
    // ----------------------------------------------------
    public csTaskQueueManager()
    {
        updateTask = new Task(Update(), false);

        updateTask.Finished += delegate
        {
 
        };

        updateTask.Start();
    }
    
    /// <summary>
    /// 新しくタスクを追加
    /// </summary>
    public void InsertTask(Func<int> task)
    {
        taskQueue.Enqueue(task);
    }

    /// <summary>
    /// 現在のタスクを削除
    /// </summary>
    public void RemoveTask()
    {
        // Removes the head whether or not it has finished; like Peek, Dequeue throws
        // InvalidOperationException on an empty queue.
        taskQueue.Dequeue();
    }

    /// <summary>
    /// システムを止めつつ、Queueをクリア
    /// </summary>
    public void Stop()
    {
        updateTask.Stop();
        taskQueue.Clear();
    }

    /// <summary>
    /// 現在のタスクを取得
    /// </summary>
    public Func<int> GetCurrentTask()
    {
        return taskQueue.Peek();
    }

    private IEnumerator Update()
    {
        while (true)
        {
            if (taskQueue.Count > 0)
            {
                Func<int> currentTask = taskQueue.Peek();

                if (currentTask() == 0)
                {
                    taskQueue.Dequeue();
                }
            }

            // Yielding null resumes the loop once per frame.
            yield return null;
        }
    }
}

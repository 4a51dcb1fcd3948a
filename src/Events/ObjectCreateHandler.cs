/*
 * Queues object-creation requests and loads their prefabs through the resource provider in
 * batches, handing each loaded GameObject to that request's own callback. OnEvent appends to a
 * shared list and starts the loading loop only when the list goes from empty to one entry.
 * Requests that arrive while a batch is awaited just join the list, and the running loop picks
 * them up. The loop takes up to ten requests from the front, awaits all their loads together,
 * fires their callbacks in queue order and removes them. It repeats until the list is empty, then
 * raises AllObjectCompleted.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Resource;

namespace Fenratro.Events
{
    /// <summary>
    /// 創建物件的參數
    /// </summary>
    public class CreateObjectEventArgs : EventArgs
    {
        /// <summary>
        /// 創建完成的委派
        /// </summary>
		public Action<object> Completed;
        /// <summary>
        /// 創建的物件路徑
        /// </summary>
		public string Path { get; set; }
    }
    /// <summary>
    /// 創建物件事件處理
    /// </summary>
    public class ObjectCreateHandler : GlobalEventHandler<CreateObjectEventArgs>
    {
        private List<CreateObjectEventArgs> list;
        private IResourceProvider resource;

        public event Action AllObjectCompleted;

        public ObjectCreateHandler(EventRouter router, IResourceProvider resource) : base(router)
        {
            this.resource = resource;
            list = new List<CreateObjectEventArgs>();
        }

        public override void OnEvent(CreateObjectEventArgs e)
        {
            list.Add(e);
            // A count above one means a loop is already running and will reach this request, so
            // starting another loop would load the same entries twice.
            if (list.Count == 1)
                LoadAsync();
        }
        private async void LoadAsync()
        {
            while (list.Count > 0)
            {
                var taskList = new List<Task<GameObject>>();
                var removeList = new List<(CreateObjectEventArgs parameters, Task<GameObject> task)>();


                Action<CreateObjectEventArgs> load = (e) =>
                {
                    var task = resource.LoadAsync<GameObject>(e.Path);
                    taskList.Add(task);
                    removeList.Add((e, task));
                };
                // Batch size is capped at ten. With 25 queued requests the loop loads 10, then 10,
                // then 5, and it re-reads the list on each pass, so late arrivals join later
                // batches.
                if (list.Count > 10)
                {
                    for (int i = 0; i != 10; i++)
                        load(list[i]);
                }
                else
                {
                    for (int i = 0; i != list.Count; i++)
                        load(list[i]);
                }
                await Task.WhenAll(taskList);
                for (int i = 0; i < removeList.Count; i++)
                {
                    var item = removeList[i];
                    item.Item1.Completed?.Invoke(item.Item2.Result);
                    // Each request is removed by reference only after its callback runs. The list
                    // is therefore never empty during a callback, and a request queued from inside
                    // a callback cannot start a second loop.
                    list.Remove(item.Item1);

                }

            }
            AllObjectCompleted?.Invoke();
        }
    }
}

/*
 * Lets game code await a Unity async operation (a resource, bundle or scene load): the awaiting
 * method resumes once the operation is done.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Fenratro.Resource
{
    public static class AsyncOperationExtensions
    {
        public static Awaiter GetAwaiter(this AsyncOperation operation)
        {
            return new Awaiter(operation);
        }

        public struct Awaiter : INotifyCompletion
        {
            private readonly AsyncOperation operation;

            public Awaiter(AsyncOperation operation)
            {
                this.operation = operation;
            }

            public bool IsCompleted => operation.isDone;

            public void OnCompleted(Action continuation)
            {
                if (operation.isDone)
                    continuation();
                else
                    operation.completed += _ => continuation();
            }

            public void GetResult()
            {
            }
        }
    }
}

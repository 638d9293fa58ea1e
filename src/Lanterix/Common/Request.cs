/*
 * Base for coroutine-driven requests that run their Run method on the MonoBehaviour given to the
 * constructor.
 */
using System.Collections;
using UnityEngine;

namespace RG.Lanterix.Common {
    public abstract class Request {
        public abstract bool IsDone { get; protected set; }
        protected Coroutine Coroutine;

        protected abstract IEnumerator Run();

        private bool _started;
        private readonly MonoBehaviour _owner;

        protected Request(MonoBehaviour owner) {
            _owner = owner;
        }

        /// <summary>
        /// Starts the coroutine only once. Later calls return the same Coroutine, so several
        /// callers can yield on it.
        /// </summary>
        public Coroutine StartRequest() {
            if (!_started) {
                Coroutine = _owner.StartCoroutine(Run());
                _started = true;
            }
            return Coroutine;
        }
    }
}

/*
 * Routes callbacks either through an explicit context object or through an AsyncOperation that
 * captured the caller's SynchronizationContext, and keeps reusable items and arrays in pools. A
 * CallbackDispatcher chooses its route once, at construction, and Post, Send and Complete follow
 * that route, running the callback inline when no real context exists. ObjectPool keeps a bounded
 * stack of idle items under a lock, and BufferLeases wraps pooled arrays or streams in leases
 * whose release hands them back. ReferenceComparer matches objects by identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Collections;

namespace pririvia
{
    class CallbackDispatcher
    {
        /// <summary>
        /// Set only by the parameterless constructor, so it is null whenever _context is set.
        /// </summary>
        readonly AsyncOperation _operation;
        readonly anrop _context;
        /// <summary>
        /// Only Complete sets this flag; Post and Send may be called any number of times before it.
        /// </summary>
        bool _completed;
        private CallbackDispatcher()
        {
            // CreateOperation captures the SynchronizationContext current at construction, so the
            // dispatcher must be created on the thread whose context should receive callbacks.
            _operation = AsyncOperationManager.CreateOperation(this);
        }
        private CallbackDispatcher(anrop context)
        {
            _context = context;
        }
        public static CallbackDispatcher FromCurrentThread()
        {
            // The lookup is keyed by this thread's managed id. On a match, the match becomes the
            // context. Otherwise the dispatcher falls back to an AsyncOperation on the current
            // SynchronizationContext.
            var found = misic.kucbh(anrop.pgwfm, Thread.CurrentThread.ManagedThreadId);
            if (found.HasValue)
            {
                return new CallbackDispatcher(found.GetValue());
            }
            else
            {
                return new CallbackDispatcher();
            }
        }
        public static CallbackDispatcher CreateWithContext()
        {
            return new CallbackDispatcher(anrop.abysx());
        }
        public static CallbackDispatcher CreateWithAlternateContext()
        {
            return new CallbackDispatcher(anrop.edqqe());
        }
        public static anrop.jhtbo GetContextHandle()
        {
            return anrop.locsh();
        }
        public static anrop.jhtbo GetAlternateContextHandle()
        {
            return anrop.fuvdv();
        }
        private bool IsFreeThreaded
        {
            get
            {
                // HasContext is checked first, so _operation, which is null on the context route,
                // is never dereferenced here. The exact type comparison treats only a missing or
                // base SynchronizationContext as free-threaded. Any derived context counts as a
                // real target.
                return !HasContext() && (_operation.SynchronizationContext == null || _operation.SynchronizationContext.GetType() == typeof(SynchronizationContext));
            }
        }
        public bool IsAvailable
        {
            get
            {
                return !HasContext() || !_context.tzwrv;
            }
        }
        void EnsureNotCompleted()
        {
            // Since && binds tighter than ||, this reads as _completed || (HasContext() &&
            // _context.hnxav).
            if (_completed || HasContext() && _context.hnxav)
            {
                throw new InvalidOperationException("Operation already completed.");
            }
        }
        public void Complete<T>(bool synchronously, Action<T> callback, T state)
        {
            EnsureNotCompleted();
            // The flag is set before the callback runs, so a second Complete throws even if the
            // first callback threw.
            _completed = true;
            if (synchronously || IsFreeThreaded)
            {
                callback(state);
            }
            else if (HasContext())
            {
                _context.Post(_ =>
                {
                    callback((T)_);
                }, state);
            }
            else
            {
                // The state travels in the closure, so null is passed as the argument.
                // PostOperationCompleted also ends the AsyncOperation.
                _operation.PostOperationCompleted(_ =>
                {
                    callback(state);
                }, null);
            }
        }
        public void Post<T>(Action<T> callback, T state)
        {
            EnsureNotCompleted();
            if (HasContext())
            {
                // The state goes through the object parameter and is cast back, so value-type
                // states are boxed.
                _context.Post(_ =>
                {
                    callback((T)_);
                }, state);
            }
            else if (IsFreeThreaded)
            {
                callback(state);
            }
            else
            {
                // Post, unlike PostOperationCompleted, leaves the operation open for later calls.
                _operation.Post(_ =>
                {
                    callback(state);
                }, null);
            }
        }
        public void Send<T>(Action<T> callback, T state)
        {
            EnsureNotCompleted();
            if (HasContext())
            {
                _context.Send(_ =>
                {
                    callback((T)_);
                }, state);
            }
            else if (IsFreeThreaded)
            {
                callback(state);
            }
            else
            {
                // There is no synchronous send on AsyncOperation, so this posts the callback and
                // blocks until it has run. The event is set in finally so the waiter is released
                // even if the callback throws; that exception is raised on the context's thread,
                // not here.
                using (var done = new ManualResetEvent(false))
                {
                    _operation.Post(_ =>
                    {
                        try
                        {
                            callback(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    }, null);
                    done.WaitOne();
                }
            }
        }
        bool HasContext()
        {
            return _context != null;
        }
    }
    /// <summary>
    /// Idle items are kept as a LIFO stack in _items[0.._count). Capacity bounds only idle items.
    /// Rented items are not tracked, and Rent never blocks.
    /// </summary>
    abstract class ObjectPool<T0> : IDisposable
    {
        int _count;
        readonly T0[] _items;
        protected abstract T0 CreateItem();
        readonly object _sync = new object();
        protected ObjectPool(int capacity)
        {
            _items = new T0[capacity];
        }
        protected virtual void OnReturn(T0 item)
        {
        }
        protected virtual void DestroyItem(T0 item)
        {
        }
        /// <summary>
        /// Only idle items are destroyed. After Dispose, Rent simply creates new items.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                while (_count > 0)
                {
                    var item = _items[--_count];
                    DestroyItem(item);
                }
            }
        }
        public T0 Rent()
        {
            lock (_sync)
            {
                if (_count > 0)
                {
                    return _items[--_count];
                }
            }
            // CreateItem runs outside the lock, so a slow construction does not hold up other
            // renters.
            return CreateItem();
        }
        public bzcau<T0> RentLease()
        {
            return new bzcau<T0>(Rent(), Return);
        }

        public void Return(T0 item)
        {
            // OnReturn runs before the item becomes visible to renters, and it runs outside the
            // lock.
            OnReturn(item);
            var overflow = false;
            lock (_sync)
            {
                if (_count < _items.Length)
                {
                    _items[_count++] = item;
                }
                else
                {
                    overflow = true;
                }
            }
            // With capacity 2 and two idle items, a third returned item is destroyed here, outside
            // the lock.
            if (overflow)
            {
                DestroyItem(item);
            }
        }

        /// <summary>
        /// Unlike Rent, this never creates an item; on an empty pool it yields default(T0).
        /// </summary>
        public bool TryRent(out T0 item)
        {
            lock (_sync)
            {
                if (_count > 0)
                {
                    item = _items[--_count];
                    return true;
                }
            }
            item = default(T0);
            return false;
        }
        public bool TryRentLease(out bzcau<T0> lease)
        {
            T0 item;
            var found = TryRent(out item);
            // Return is the release action, so releasing the lease puts the item back in this
            // pool.
            lease = found ? new bzcau<T0>(item, Return) : null;
            return found;
        }
    }
    static class BufferLeases
    {
        public static bzcau<ArraySegment<T>> ConcatSegment<T>(params T[][] arrays)
        {
            var joined = Concatenate<T>(arrays);
            // For arrays of lengths 3 and 5, the total is 8 and the segment covers [0, 8) of the
            // pooled buffer. The count comes from the summed lengths, not from the buffer's
            // length.
            return WrapSegment(joined.Item1, 0, joined.Item2, SharedArrayPool<T>.Shared);
        }
        public static bzcau<ArraySlice<T>> ConcatSlice<T>(params T[][] arrays)
        {
            var joined = Concatenate<T>(arrays);
            return WrapSlice(joined.Item1, 0, joined.Item2, SharedArrayPool<T>.Shared);
        }
        public static bzcau<ArraySegment<T>> RentSegment<T>(int length)
        {
            return RentSegmentFrom<T>(SharedArrayPool<T>.Shared, length);
        }
        public static bzcau<ArraySegment<T>> RentSegmentFrom<T>(this SharedArrayPool<T> pool, int length)
        {
            return WrapSegment(pool.ammrv(length), 0, length, pool);
        }
        public static bzcau<ArraySlice<T>> RentSlice<T>(int length)
        {
            return RentSliceFrom<T>(SharedArrayPool<T>.Shared, length);
        }
        public static bzcau<ArraySlice<T>> RentSliceFrom<T>(this SharedArrayPool<T> pool, int length)
        {
            return WrapSlice(pool.ammrv(length), 0, length, pool);
        }
        public static bzcau<ArraySegment<T>> WrapSegment<T>(T[] array, int offset, int count, SharedArrayPool<T> pool)
        {
            return new bzcau<ArraySegment<T>>(new ArraySegment<T>(array, offset, count), _ =>
            {
                // The whole underlying array goes back to the pool, whatever offset the segment
                // had.
                pool.awylk(_.Array, false);
            });
        }
        public static bzcau<ArraySegment<byte>> WrapStream(SshWriter stream, ObjectPool<SshWriter> pool)
        {
            // The segment spans the first Length elements of the stream's buffer. It must not be
            // used after release, because the stream then goes back to its pool for reuse.
            return new bzcau<ArraySegment<byte>>(new ArraySegment<byte>(stream.GetBuffer(), 0, (int)stream.Length), _ =>
            {
                pool.Return(stream);
            });
        }
        public static bzcau<ArraySlice<T>> WrapSlice<T>(T[] array, int offset, int count, SharedArrayPool<T> pool)
        {
            return new bzcau<ArraySlice<T>>(new ArraySlice<T>(array, offset, count), _ =>
            {
                pool.awylk(_.Array, false);
            });
        }
        static Tuple<T[], int> Concatenate<T>(params T[][] arrays)
        {
            // A null element among the arrays makes Sum throw before anything is rented.
            var total = arrays.Sum(_ => _.Length);
            var buffer = SharedArrayPool<T>.Shared.ammrv(total);
            var position = 0;
            foreach (var array in arrays)
            {
                Array.Copy(array, 0, buffer, position, array.Length);
                position += array.Length;
            }
            return Tuple.Create(buffer, total);
        }
    }
    /// <summary>
    /// All four members work against SharedArrayPool&lt;T0&gt;.Shared and pass true when returning arrays,
    /// whereas BufferLeases passes false.
    /// </summary>
    struct SharedArrayAllocator<T0> : uypao<T0>
    {
        public pxdkp<T0> qejmx(int length)
        {
            var array = SharedArrayPool<T0>.Shared.ammrv(length);
            // The same array is carried twice, once cast to ArraySlice<T0> and once raw, so kzcab can
            // return it.
            return new pxdkp<T0>((ArraySlice<T0>)array, array);
        }
        public void kzcab(pxdkp<T0> buffer)
        {
            SharedArrayPool<T0>.Shared.awylk(buffer.cwwcc, true);
        }
        public T0[] hfjrv(int length)
        {
            return SharedArrayPool<T0>.Shared.ammrv(length);
        }
        public void dfexi(T0[] array)
        {
            SharedArrayPool<T0>.Shared.awylk(array, true);
        }

    }
    class DisposableToken<T0> : token<T0> where T0 : class, IDisposable
    {
        /// <summary>
        /// The release action passed to the base disposes the wrapped value.
        /// </summary>
        public DisposableToken(int id, T0 value)
            : base(id, value, _ => _.Dispose())
        {
        }
    }
    class ReferenceComparer<T0> : IEqualityComparer<T0> where T0 : class
    {
        public bool Equals(T0 x, T0 y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T0 obj)
        {
            // RuntimeHelpers.GetHashCode ignores any GetHashCode override and returns 0 for null,
            // which matches the ReferenceEquals test above.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
        /// <summary>
        /// The comparer holds no state, so one shared instance serves every caller.
        /// </summary>
        static public IEqualityComparer<T0> Instance = new ReferenceComparer<T0>();
    }
}

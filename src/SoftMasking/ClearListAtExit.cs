/*
 * Clears the wrapped list when disposed, so a using block empties it however the block exits.
 */
using System;
using System.Collections.Generic;


namespace SoftMasking {
    struct ClearListAtExit<T>: IDisposable {
        public ClearListAtExit(List<T> list) { _list = list; }
        public void Dispose() { _list.Clear(); }
        List<T> _list;
    }
}

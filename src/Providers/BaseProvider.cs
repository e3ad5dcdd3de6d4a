/*
 * Base for data providers. Each instance opens its own async SQLite connection to
 * Constants.DatabasePath, and Dispose blocks until that connection has closed, so derived
 * providers are used inside using blocks.
 */
using System;
using SQLite;

namespace ImmunoTox.Providers {
    public abstract class BaseProvider : IDisposable {

        protected BaseProvider() {
            Connection = new SQLiteAsyncConnection(Constants.DatabasePath, true);
        }

        protected SQLiteAsyncConnection Connection { get; }

        public void Dispose() {
            Connection.CloseAsync().Wait();
        }
    }
}

/*
 * Decides which session may drive the shared encoder by keeping an owner record in a lock file: a
 * session Guid and a process id separated by a pipe. The record is judged by the file's age and by
 * whether the recorded process still runs. Every public operation runs inside
 * WithCrossProcessLock, which takes an in-process monitor and then a named mutex derived from the
 * file path, so the read-check-write steps of different instances do not interleave. The Unlocked
 * helpers assume that lock is already held.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace TelnoRo
{
    /// <summary>
    /// Cross-process ownership state for the single shared Sytaro USB encoder.
    /// Only one session should drive the physical reader at a time.
    /// </summary>
    public enum UsbEncoderOwnershipState
    {
        /// <summary>No encoder / ENR reader is attached on this machine.</summary>
        NotPresent,
        /// <summary>Hardware is free — any session may claim ownership.</summary>
        Available,
        /// <summary>This process (this session) currently owns the reader.</summary>
        OwnedByUs,
        /// <summary>Another live session already owns the reader.</summary>
        OwnedByOther,
    }

    /// <summary>
    /// Free covers a missing, unparseable, stale or dead-owner record, and also a mutex wait
    /// timeout, because that path returns default.
    /// </summary>
    public enum UsbEncoderLockStatus
    {
        Free = 0,
        OwnedByUs = 1,
        OwnedByOther = 2
    }

    /// <summary>
    /// Lock file marker ({Guid}|{ProcessId}) plus a named mutex so concurrent
    /// sessions serialize ownership decisions.
    /// </summary>
    public class UsbEncoderOwnershipLock : IDisposable
    {
        public static readonly TimeSpan DefaultHeartbeatInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// A record whose file was last written longer ago than this counts as free, even if its
        /// process still runs.
        /// </summary>
        public static readonly TimeSpan DefaultStaleTimeout = TimeSpan.FromSeconds(15);

        private readonly string _lockFilePath;
        private readonly Guid _sessionId;
        private readonly int _processId;
        private readonly TimeSpan _staleTimeout;
        private readonly object _sync = new object();
        private readonly Mutex _crossProcessMutex;
        private bool _disposed;

        private static readonly Encoding Utf8NoBom = new UTF8Encoding(false);

        /// <summary>
        /// Each instance gets a fresh session Guid unless one is passed, so two instances in one
        /// process are different owners; the process id is stored so that owners that have exited
        /// can be detected.
        /// </summary>
        public UsbEncoderOwnershipLock(Guid? sessionId = null, string lockFilePath = null, TimeSpan? staleTimeout = null)
        {
            _sessionId = sessionId ?? Guid.NewGuid();
            _processId = Process.GetCurrentProcess().Id;
            _staleTimeout = staleTimeout ?? DefaultStaleTimeout;
            _lockFilePath = lockFilePath ?? GetDefaultLockFilePath();
            _crossProcessMutex = CreateMutexForLockFile(_lockFilePath);
        }

        /// <summary>Per-session id; release/steal use this instead of per-process.</summary>
        public Guid SessionId => _sessionId;

        public string LockFilePath => _lockFilePath;

        public static string GetDefaultLockFilePath()
        {
            string dir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Sytaro");
            return Path.Combine(dir, "usb_encoder_ownership.lock");
        }

        public UsbEncoderLockStatus GetStatus()
        {
            return WithCrossProcessLock(GetStatusUnlocked);
        }

        /// <summary>
        /// Renews a record that is already ours, refuses when a fresh record of another live
        /// session exists, and otherwise overwrites the file, which also takes over stale or
        /// dead-owner records.
        /// </summary>
        public bool TryAcquire()
        {
            return WithCrossProcessLock(() =>
            {
                var current = GetStatusUnlocked();
                if (current == UsbEncoderLockStatus.OwnedByUs)
                {
                    return RefreshUnlocked();
                }

                if (current == UsbEncoderLockStatus.OwnedByOther)
                {
                    return false;
                }

                return WriteOwnerRecord(_sessionId, _processId);
            });
        }

        /// <summary>
        /// Writes this session's record without checking the current owner.
        /// </summary>
        public bool Steal()
        {
            return WithCrossProcessLock(() => WriteOwnerRecord(_sessionId, _processId));
        }

        public bool Refresh()
        {
            return WithCrossProcessLock(RefreshUnlocked);
        }

        /// <summary>
        /// Deletes the file when its record is unparseable, ours, or held by another session whose
        /// record is stale or whose process has exited. A missing file also returns true. A fresh
        /// record of a live owner is kept, and the method returns false.
        /// </summary>
        public bool Release()
        {
            return WithCrossProcessLock(() =>
            {
                try
                {
                    EnsureDirectory();
                    if (!File.Exists(_lockFilePath))
                    {
                        return true;
                    }

                    if (!TryReadOwnerRecord(out var ownerSessionId, out var ownerProcessId))
                    {
                        File.Delete(_lockFilePath);
                        return true;
                    }

                    if (ownerSessionId != _sessionId)
                    {
                        // Only remove if the marker is stale or no live process owns it.
                        if (!IsStale() && IsProcessAlive(ownerProcessId))
                        {
                            return false;
                        }
                    }

                    File.Delete(_lockFilePath);
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
            });
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _crossProcessMutex.Dispose();
        }

        /// <summary>
        /// The caller must hold the locks. A missing file, an unparseable record, a stale
        /// timestamp, or another session with a dead process each give Free before the session ids
        /// are compared.
        /// </summary>
        private UsbEncoderLockStatus GetStatusUnlocked()
        {
            try
            {
                if (!File.Exists(_lockFilePath))
                {
                    return UsbEncoderLockStatus.Free;
                }

                if (!TryReadOwnerRecord(out var ownerSessionId, out var ownerProcessId))
                {
                    return UsbEncoderLockStatus.Free;
                }

                // Staleness is checked before ownership, so this session's own record reads as
                // Free if it has not been refreshed in time; with the 15 second default, a record
                // written 16 seconds ago is Free.
                if (IsStale())
                {
                    return UsbEncoderLockStatus.Free;
                }

                if (ownerSessionId != _sessionId && !IsProcessAlive(ownerProcessId))
                {
                    return UsbEncoderLockStatus.Free;
                }

                return ownerSessionId == _sessionId
                    ? UsbEncoderLockStatus.OwnedByUs
                    : UsbEncoderLockStatus.OwnedByOther;
            }
            catch (IOException)
            {
                // An unreadable file counts as held by someone else, so TryAcquire backs off
                // instead of overwriting it.
                return UsbEncoderLockStatus.OwnedByOther;
            }
            catch (UnauthorizedAccessException)
            {
                return UsbEncoderLockStatus.OwnedByOther;
            }
        }

        /// <summary>
        /// Succeeds only when the file holds this session's Guid; it then rewrites the record with
        /// the current process id and checks the status again to confirm the rewritten record
        /// counts as ours.
        /// </summary>
        private bool RefreshUnlocked()
        {
            try
            {
                if (!File.Exists(_lockFilePath))
                {
                    return false;
                }

                if (!TryReadOwnerRecord(out var ownerSessionId, out var ownerProcessId))
                {
                    return false;
                }

                if (ownerSessionId != _sessionId)
                {
                    return false;
                }

                if (!WriteOwnerRecord(_sessionId, _processId))
                {
                    return false;
                }

                return GetStatusUnlocked() == UsbEncoderLockStatus.OwnedByUs;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for empty text or a first field that is not a Guid. The process id is
        /// optional: "guid|1234" gives 1234, while a bare Guid or a non-numeric second field leaves
        /// it 0, which IsProcessAlive treats as not running. Fields after the second are ignored.
        /// </summary>
        private bool TryReadOwnerRecord(out Guid ownerId, out int processId)
        {
            ownerId = Guid.Empty;
            processId = 0;
            string raw = File.ReadAllText(_lockFilePath, Utf8NoBom).Trim();
            if (string.IsNullOrEmpty(raw))
            {
                return false;
            }

            if (raw.Length > 0 && raw[0] == '\uFEFF')
            {
                raw = raw.Substring(1).Trim();
            }

            string[] parts = raw.Split('|');
            if (!Guid.TryParse(parts[0].Trim(), out ownerId))
            {
                return false;
            }

            if (parts.Length > 1)
            {
                int.TryParse(parts[1].Trim(), out processId);
            }

            return true;
        }

        private bool IsStale()
        {
            // Uses the file's last write time, which every WriteOwnerRecord call resets
            // explicitly.
            var lastWrite = File.GetLastWriteTimeUtc(_lockFilePath);
            return lastWrite + _staleTimeout < DateTime.UtcNow;
        }

        /// <summary>
        /// Ids of zero or below count as dead, and so does an id for which GetProcessById throws
        /// either caught exception.
        /// </summary>
        private static bool IsProcessAlive(int processId)
        {
            if (processId <= 0)
            {
                return false;
            }

            try
            {
                var process = Process.GetProcessById(processId);
                return process != null && !process.HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private bool WriteOwnerRecord(Guid ownerId, int processId)
        {
            try
            {
                EnsureDirectory();
                // The Guid in hyphenated D form, a pipe, then the decimal process id; each write
                // replaces the whole file.
                string content = ownerId.ToString("D") + "|" + processId.ToString();
                File.WriteAllText(_lockFilePath, content, Utf8NoBom);
                File.SetLastWriteTimeUtc(_lockFilePath, DateTime.UtcNow);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private void EnsureDirectory()
        {
            string dir = Path.GetDirectoryName(_lockFilePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// Takes the instance monitor first so threads of one instance queue locally, then waits up
        /// to five seconds for the named mutex. On timeout it logs and returns default(T): false
        /// for the bool operations and Free for GetStatus.
        /// </summary>
        private T WithCrossProcessLock<T>(Func<T> action)
        {
            lock (_sync)
            {
                bool acquired = false;
                try
                {
                    try
                    {
                        acquired = _crossProcessMutex.WaitOne(TimeSpan.FromSeconds(5));
                    }
                    catch (AbandonedMutexException)
                    {
                        // An AbandonedMutexException still leaves the mutex held by this thread,
                        // so the action runs and the finally block releases the mutex.
                        acquired = true;
                    }

                    if (!acquired)
                    {
                        UsbApiLog.Warn("Timed out waiting for USB ownership mutex");
                        return default(T);
                    }

                    return action();
                }
                finally
                {
                    if (acquired)
                    {
                        _crossProcessMutex.ReleaseMutex();
                    }
                }
            }
        }

        private static Mutex CreateMutexForLockFile(string lockFilePath)
        {
            // Normalizing to an absolute, upper-case path lets different spellings of one file
            // share a mutex; the 20-byte SHA-1 hash becomes 40 hex characters, which keeps the
            // name short and free of path separators.
            string fullPath = Path.GetFullPath(lockFilePath).ToUpperInvariant();
            string suffix;
            using (var sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(fullPath));
                var sb = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                suffix = sb.ToString();
            }

            const string prefix = "Local\\SytaroUsbEncoderOwn_";
            bool createdNew;
            return new Mutex(false, prefix + suffix, out createdNew);
        }
    }
}

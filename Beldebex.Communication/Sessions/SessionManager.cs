/*
 * Keeps a list of sessions and an optional default one, reporting each change through
 * SessionChanged and changes of the default also through PropertyChanged. Add skips a session
 * already listed and Remove skips one that is not, and neither raises an event then. Removing the
 * default session first clears Default, so listeners see the default leave before the removal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 会话管理器：会话的添加、移除与默认会话。
    /// </summary>
    public class SessionManager : INotifyPropertyChanged
    {
        private readonly List<ISession> _Sessions = new List<ISession>();
        private ISession _Default;

        /// <summary>
        /// 会话添加、移除或默认会话改变时产生的事件。
        /// </summary>
        public event EventHandler<SessionEventArgs> SessionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 所有会话。
        /// </summary>
        public IReadOnlyList<ISession> Sessions { get { return _Sessions; } }

        /// <summary>
        /// 默认会话。
        /// </summary>
        public ISession Default
        {
            get { return _Default; }
            set
            {
                // Reference comparison: assigning the current value raises no events.
                if (_Default == value)
                    return;
                var old = _Default;
                _Default = value;
                // The old default is reported as left before the new one is reported, and a change
                // to null reports only the leaving.
                if (old != null)
                    SessionChanged?.Invoke(this, new SessionEventArgs(SessionEventType.DefaultSessionLeaved, old));
                if (value != null)
                    SessionChanged?.Invoke(this, new SessionEventArgs(SessionEventType.DefaultSessionChanged, value));
                // Raised on every real change, including a change to null.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Default"));
            }
        }

        /// <summary>
        /// 添加会话。
        /// </summary>
        public void Add(ISession session)
        {
            if (_Sessions.Contains(session))
                return;
            _Sessions.Add(session);
            SessionChanged?.Invoke(this, new SessionEventArgs(SessionEventType.Added, session));
        }

        /// <summary>
        /// 移除会话，移除默认会话时默认会话变为null。
        /// </summary>
        public void Remove(ISession session)
        {
            if (!_Sessions.Remove(session))
                return;
            if (Default == session)
                Default = null;
            SessionChanged?.Invoke(this, new SessionEventArgs(SessionEventType.Removed, session));
        }
    }
}

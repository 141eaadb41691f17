using System;
using System.ServiceModel;
using System.Threading;

namespace Sytaro.Core.ServiceModel
{
    /// <summary>
    /// WCF 클라이언트 베이스 클래스 : 콜백을 지원해주는 듀플렉스 클라이언트 지원 및 로그인 사용자를 서비스 측으로 보낸다.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class OperatorUserDuplexClientBase<T> : DuplexClientBase<T>
        where T : class
    {
        #region Constructor

        /// <summary>
        /// WCF 클라이언트 베이스 클래스 : 콜백을 지원해주는 듀플렉스 클라이언트 지원 및 로그인 사용자를 서비스 측으로 보낸다.
        /// </summary>
        /// <param name="instanceContext"></param>
        public OperatorUserDuplexClientBase(InstanceContext instanceContext)
          : base(instanceContext)
        {
            var name = Thread.CurrentPrincipal.Identity.Name;

            var header = new MessageHeader<string>(name);

            var scope = new OperationContextScope(InnerChannel);

            //스코프 안에서 헤더를 추가해준다.
            OperationContext.Current.OutgoingMessageHeaders.Add(header.GetUntypedHeader("String", "System"));
            scope.Dispose();
        }

        #endregion Constructor
    }
}

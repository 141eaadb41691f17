/*
 * Test time source whose Now and UtcNow hold the values captured at construction until SetNow or
 * SetUtcNow change them. The two values are independent, so setting one leaves the other
 * unchanged.
 */
using System;

namespace Sytaro.Core.Time
{
    public class MockTimeProvider : TimeProvider
    {
        public override DateTime UtcNow
        {
            get { return _utcNow; }
        }

        public void SetUtcNow(DateTime dt)
        {
            _utcNow = dt;
        }

        public override DateTime Now
        {
            get { return _now; }
        }

        public void SetNow(DateTime dt)
        {
            _now = dt;
        }

        /// <summary>
        /// Keeps the offset's clock time and drops the offset itself.
        /// </summary>
        public void SetNow(DateTimeOffset dto)
        {
            _now = dto.DateTime;
        }

        private DateTime _utcNow = DateTime.UtcNow;

        private DateTime _now = DateTime.Now;
    }
}

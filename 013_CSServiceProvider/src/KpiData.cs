/*
 * Holds timing and next-step data for a page; creating an instance records the start time in UTC.
 */
using System;
using CSServiceProvider.CommonUtil;

namespace CSServiceProvider
{
    public class KpiData
    {
        public DateTime startPageTime;
        public DateTime endPageTime;
        public NextStepType nextStepType;

        public KpiData()
        {
            Reset();
        }

        void Reset()
        {
            startPageTime = DateTime.UtcNow;
        }
    }
}

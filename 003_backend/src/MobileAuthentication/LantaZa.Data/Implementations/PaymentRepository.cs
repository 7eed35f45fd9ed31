/*
 * Covers payment operations through the shared HTTP helper: one-off and plan repayments, payment
 * details, a payment page address, and scheduled and recurring payments. Each operation is a pair.
 * The async method wraps a helper call in the base class's Exec. The synchronous twin blocks on
 * the task's Result, which waits for completion and wraps failures in an AggregateException. Saves
 * of whole DTOs go as JSON bodies. Cancellations go through PostWithFormValues with a null second
 * argument and the ids in an anonymous object. Reads use CallGet. The first argument is always the
 * nameof string of the synchronous method, so renaming a method changes what is sent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    public class PaymentRepository : BaseRepository, IPaymentRepository
    {
        private readonly IHttpHelper HttpHelper;

        public PaymentRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public string SavePBPayment(SavePBPaymentDTO pbPaymentDetails)
        {
            return SavePBPaymentAsync(pbPaymentDetails).Result;
        }

        public async Task<string> SavePBPaymentAsync(SavePBPaymentDTO pbPaymentDetails)
        {
            return await Exec(() =>
            {
                // The whole DTO goes as the JSON body, and the helper's string result is handed
                // back unchanged.
                return HttpHelper.PostWithJsonValues<string>(nameof(SavePBPayment), pbPaymentDetails);
            });
        }

        public SavePlanRepaymentResultDTO SavePlanRepayment(SavePlanRepaymentDTO planRepayment)
        {
            return SavePlanRepaymentAsync(planRepayment).Result;
        }

        public async Task<SavePlanRepaymentResultDTO> SavePlanRepaymentAsync(SavePlanRepaymentDTO planRepayment)
        {
            return await Exec(() => 
            {
                // Unlike SavePBPayment, this returns a typed result DTO rather than a string.
                return HttpHelper.PostWithJsonValues<SavePlanRepaymentResultDTO>(nameof(SavePlanRepayment), planRepayment);
            });
        }

        public PBPaymentDetailsDTO GetPBPaymentDetails(long organizationID)
        {
            return GetPBPaymentDetailsAsync(organizationID).Result;
        }

        public async Task<PBPaymentDetailsDTO> GetPBPaymentDetailsAsync(long organizationID)
        {
            return await Exec(() =>
            {
                // The only value sent is organizationID, not a participant id.
                return HttpHelper.CallGet<PBPaymentDetailsDTO>(nameof(GetPBPaymentDetails), new { organizationID });
            });
        }

        public string GetAciSpeedPaySsoUrl(long participantID, long tpaID, decimal paymentAmount)
        {
            return GetAciSpeedPaySsoUrlAsync(participantID, tpaID, paymentAmount).Result;
        }

        public async Task<string> GetAciSpeedPaySsoUrlAsync(long participantID, long tpaID, decimal paymentAmount)
        {
            return await Exec(() =>
            {
                // The participant, TPA and amount go as three named values, and the string that
                // comes back is returned unchanged.
                return HttpHelper.CallGet<string>(nameof(GetAciSpeedPaySsoUrl), new { participantID, tpaID, paymentAmount });
            });
        }

        public IList<ScheduledPBPaymentDTO> GetScheduledPBPayments(long participantID)
        {
            return GetScheduledPBPaymentsAsync(participantID).Result;
        }

        public async Task<IList<ScheduledPBPaymentDTO>> GetScheduledPBPaymentsAsync(long participantID)
        {
            return await Exec(() =>
            {
                // Returns the list for one participant as the helper gives it back. This code adds
                // no filtering or sorting.
                return HttpHelper.CallGet<IList<ScheduledPBPaymentDTO>>(nameof(GetScheduledPBPayments), new { participantID });
            });
        }

        public bool CancelScheduledPBPayment(long participantID, long pbPaymentID, System.DateTime paymentDate)
        {
            return CancelScheduledPBPaymentAsync(participantID, pbPaymentID, paymentDate).Result;
        }

        public async Task<bool> CancelScheduledPBPaymentAsync(long participantID, long pbPaymentID, System.DateTime paymentDate)
        {
            return await Exec(() =>
            {
                // The null second argument means no body object. The participant, payment id and
                // payment date travel only in the anonymous values object.
                return HttpHelper.PostWithFormValues<bool>(nameof(CancelScheduledPBPayment), null, new { participantID, pbPaymentID, paymentDate });
            });
        }

        /// <summary>
        /// The schedule id may be null. It is passed through unchanged, and the named value is
        /// still included.
        /// </summary>
        public RecurringPBPaymentDTO GetRecurringPBPaymentDetails(long participantID, long? pbRecurringPaymentScheduleID)
        {
            return GetRecurringPBPaymentDetailsAsync(participantID, pbRecurringPaymentScheduleID).Result;
        }

        public async Task<RecurringPBPaymentDTO> GetRecurringPBPaymentDetailsAsync(long participantID, long? pbRecurringPaymentScheduleID)
        {
            return await Exec(() =>
            {
                return HttpHelper.CallGet<RecurringPBPaymentDTO>(nameof(GetRecurringPBPaymentDetails), new { participantID, pbRecurringPaymentScheduleID });
            });
        }

        public bool SaveRecurringPBPayment(SaveRecurringPBPaymentDTO recurringPBPayment)
        {
            return SaveRecurringPBPaymentAsync(recurringPBPayment).Result;
        }

        public async Task<bool> SaveRecurringPBPaymentAsync(SaveRecurringPBPaymentDTO recurringPBPayment)
        {
            return await Exec(() =>
            {
                // The full recurring-payment DTO goes as JSON, and the helper's bool is the
                // result.
                return HttpHelper.PostWithJsonValues<bool>(nameof(SaveRecurringPBPayment), recurringPBPayment);
            });
        }

        public bool CancelRecurringPBPayment(long pbRecurringPaymentScheduleID)
        {
            return CancelRecurringPBPaymentAsync(pbRecurringPaymentScheduleID).Result;
        }

        public async Task<bool> CancelRecurringPBPaymentAsync(long pbRecurringPaymentScheduleID)
        {
            return await Exec(() =>
            {
                // Only the schedule id is sent, as a form value with a null body. Unlike the
                // scheduled-payment cancel, no participant id goes with it.
                return HttpHelper.PostWithFormValues<bool>(nameof(CancelRecurringPBPayment), null, new { pbRecurringPaymentScheduleID });
            });
        }
    }
}

/*
 * Declares PB payment and plan repayment saves, PB payment details, an ACI SpeedPay SSO link, and
 * scheduled and recurring PB payment handling, each in a direct and a Task-returning form with the
 * same parameters.
 */
using LantaZa.Business.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Interfaces
{
    public interface IPaymentRepository
    {
        /// <summary>
        /// Returns a string, while the plan repayment save below returns a dedicated result DTO.
        /// </summary>
        string SavePBPayment(SavePBPaymentDTO pbPaymentDetails);
        Task<string> SavePBPaymentAsync(SavePBPaymentDTO pbPaymentDetails);

        SavePlanRepaymentResultDTO SavePlanRepayment(SavePlanRepaymentDTO planRepayment);
        Task<SavePlanRepaymentResultDTO> SavePlanRepaymentAsync(SavePlanRepaymentDTO planRepayment);

        PBPaymentDetailsDTO GetPBPaymentDetails(long organizationID);
        Task<PBPaymentDetailsDTO> GetPBPaymentDetailsAsync(long organizationID);

        /// <summary>
        /// paymentAmount is a decimal passed into the link request along with participant and
        /// tpaID.
        /// </summary>
        string GetAciSpeedPaySsoUrl(long participantID, long tpaID, decimal paymentAmount);
        Task<string> GetAciSpeedPaySsoUrlAsync(long participantID, long tpaID, decimal paymentAmount);

        IList<ScheduledPBPaymentDTO> GetScheduledPBPayments(long participantID);
        Task<IList<ScheduledPBPaymentDTO>> GetScheduledPBPaymentsAsync(long participantID);

        /// <summary>
        /// A scheduled payment is named by pbPaymentID together with its paymentDate;
        /// System.DateTime is written in full because the file has no System using.
        /// </summary>
        bool CancelScheduledPBPayment(long participantID, long pbPaymentID, System.DateTime paymentDate);
        Task<bool> CancelScheduledPBPaymentAsync(long participantID, long pbPaymentID, System.DateTime paymentDate);

        /// <summary>
        /// pbRecurringPaymentScheduleID is nullable, so details can be requested with or without a
        /// schedule ID.
        /// </summary>
        RecurringPBPaymentDTO GetRecurringPBPaymentDetails(long participantID, long? pbRecurringPaymentScheduleID);
        Task<RecurringPBPaymentDTO> GetRecurringPBPaymentDetailsAsync(long participantID, long? pbRecurringPaymentScheduleID);

        bool SaveRecurringPBPayment(SaveRecurringPBPaymentDTO recurringPBPayment);
        Task<bool> SaveRecurringPBPaymentAsync(SaveRecurringPBPaymentDTO recurringPBPayment);

        /// <summary>
        /// Cancelling a recurring payment needs only the schedule ID.
        /// </summary>
        bool CancelRecurringPBPayment(long pbRecurringPaymentScheduleID);
        Task<bool> CancelRecurringPBPaymentAsync(long pbRecurringPaymentScheduleID);
    }
}

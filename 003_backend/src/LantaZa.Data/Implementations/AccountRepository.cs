/*
 * Exposes account, benefit, expense, statement and card-event lookups as pairs of methods: an
 * async method that passes an operation name and an anonymous parameter object to the injected
 * IHttpHelper, and a synchronous twin that blocks on that task. Every async method routes its call
 * through the inherited Exec, which runs the helper call on a thread-pool task, so the helper
 * itself is invoked synchronously inside that task. JSON lookups go through CallGet with the
 * expected result type, while statement and attachment downloads use GetByteArray and return raw
 * bytes. The class keeps no state besides the helper reference, so its methods can be called in
 * any order.
 */
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LantaZa.Data.Implementations
{
    public class AccountRepository : BaseRepository, IAccountRepository
    {
        /// <summary>
        /// Set once in the constructor and never reassigned. The container registers a single
        /// HttpHelper instance, so every repository resolved from it talks through the same object.
        /// </summary>
        private readonly IHttpHelper HttpHelper;

        /// <summary>
        /// Receives the helper from the IoC container. Nothing here checks for null, so a null
        /// helper would only show up when a method first calls it.
        /// </summary>
        public AccountRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public IList<PBCoverageDetailsDTO> GetPBCoverageDetails(long participantID, long tpaID)
        {
            // Blocks the caller until the async version finishes. Because it reads Task.Result, an
            // exception inside the HTTP call reaches the caller as an AggregateException wrapping
            // the original error. Every synchronous wrapper below behaves the same way.
            return GetPBCoverageDetailsAsync(participantID, tpaID).Result;
        }

        public async Task<IList<PBCoverageDetailsDTO>> GetPBCoverageDetailsAsync(long participantID, long tpaID)
        {
            return await Exec(() =>
                   {
                       // The first argument names the remote operation and the anonymous object
                       // carries its inputs. The object's property names are part of what the
                       // helper receives, so renaming participantID or tpaID here changes the data
                       // sent, not just local code.
                       return HttpHelper.CallGet<IList<PBCoverageDetailsDTO>>("GetPBCoverageDetails", new
                       {
                           participantID = participantID,
                           tpaID = tpaID
                       });
                   });
        }

        public IList<AccountDetailsDTO> GetAccountDetails(long userID, long participantID, Guid userGuid)
        {
            // Same blocking pattern, choosing the overload that also carries the user GUID.
            return GetAccountDetailsAsync(userID, participantID, userGuid).Result;
        }

        public async Task<IList<AccountDetailsDTO>> GetAccountDetailsAsync(long userID, long participantID, Guid userGuid)
        {
            return await Exec(() =>
                         {
                             // Uses the same operation name as the two-argument overload below.
                             // The only difference is the extra userGuid value in the parameter
                             // object.
                             return HttpHelper.CallGet<IList<AccountDetailsDTO>>("GetAccountDetails", new
                             {
                                 userID = userID,
                                 participantID = participantID,
                                 userGuid = userGuid
                             });
                         });
        }

        /// <summary>
        /// Overload without a user GUID, sent to the same GetAccountDetails operation with only the
        /// two IDs.
        /// </summary>
        public IList<AccountDetailsDTO> GetAccountDetails(long userID, long participantID)
        {
            return GetAccountDetailsAsync(userID, participantID).Result;
        }

        public async Task<IList<AccountDetailsDTO>> GetAccountDetailsAsync(long userID, long participantID)
        {
            return await Exec(() =>
                      {
                          return HttpHelper.CallGet<IList<AccountDetailsDTO>>("GetAccountDetails", new
                          {
                              userID = userID,
                              participantID = participantID
                          });
                      });
        }

        public ExpensesDTO GetExpensesSummaryAndBreakdown(long participantPlanID, string startDate, string endDate)
        {
            return GetExpensesSummaryAndBreakdownAsync(participantPlanID, startDate, endDate).Result;
        }

        /// <summary>
        /// startDate and endDate are passed on exactly as the caller's strings, with no parsing or
        /// format check here. Whatever format they arrive in is what the helper receives.
        /// </summary>
        public async Task<ExpensesDTO> GetExpensesSummaryAndBreakdownAsync(long participantPlanID, string startDate, string endDate)
        {
            return await Exec(() =>
                     {
                         return HttpHelper.CallGet<ExpensesDTO>("GetExpensesSummaryAndBreakdown", new
                         {
                             participantPlanID = participantPlanID,
                             startDate = startDate,
                             endDate = endDate
                         });
                     });
        }

        public IList<BenefitDTO> GetAllBenefits(long participantID)
        {
            // Waits on the single-parameter async lookup below.
            return GetAllBenefitsAsync(participantID).Result;
        }

        public async Task<IList<BenefitDTO>> GetAllBenefitsAsync(long participantID)
        {
            return await Exec(() =>
                          {
                              // The only input is the participant ID. The result is deserialized
                              // straight into a list of BenefitDTO.
                              return HttpHelper.CallGet<IList<BenefitDTO>>("GetAllBenefits", new
                              {
                                  participantID = participantID
                              });
                          });
        }

        public IList<SelectListItemDTO> GetAvailableHSAStatementDetails(
            long participantPlanID, DateTime planEffectiveDate, long tpaID)
        {
            return GetAvailableHSAStatementDetailsAsync(participantPlanID, planEffectiveDate, tpaID).Result;
        }

        /// <summary>
        /// planEffectiveDate is passed as a DateTime, so how it is turned into text is up to the
        /// helper, not this method.
        /// </summary>
        public async Task<IList<SelectListItemDTO>> GetAvailableHSAStatementDetailsAsync(
            long participantPlanID, DateTime planEffectiveDate, long tpaID)
        {
            return await Exec(() =>
                          {
                              return HttpHelper.CallGet<IList<SelectListItemDTO>>("GetAvailableHSAStatementDetails", new
                              {
                                  participantPlanID = participantPlanID,
                                  planEffectiveDate = planEffectiveDate,
                                  tpaID = tpaID
                              });
                          });
        }

        public IList<string> GetStatementAvailableYears(
            long participantPlanID, DateTime planEffectiveDate, int statementTypeID, long tpaID)
        {
            return GetStatementAvailableYearsAsync(participantPlanID, planEffectiveDate, statementTypeID, tpaID).Result;
        }

        /// <summary>
        /// Years come back as strings, not numbers, exactly as deserialized from the response.
        /// </summary>
        public async Task<IList<string>> GetStatementAvailableYearsAsync(
            long participantPlanID, DateTime planEffectiveDate, int statementTypeID, long tpaID)
        {
            return await Exec(() =>
                        {
                            return HttpHelper.CallGet<IList<string>>("GetStatementAvailableYears", new
                            {
                                participantPlanID = participantPlanID,
                                planEffectiveDate = planEffectiveDate,
                                statementTypeID = statementTypeID,
                                tpaID = tpaID
                            });
                        });
        }

        public IList<SelectListItemDTO> GetStatementAvailableMonths(DateTime planEffectiveDate, long year)
        {
            return GetStatementAvailableMonthsAsync(planEffectiveDate, year).Result;
        }

        /// <summary>
        /// year is a long here, while the document download methods below take an int year.
        /// </summary>
        public async Task<IList<SelectListItemDTO>> GetStatementAvailableMonthsAsync(DateTime planEffectiveDate, long year)
        {
            return await Exec(() =>
                          {
                              return HttpHelper.CallGet<IList<SelectListItemDTO>>("GetStatementAvailableMonths", new
                              {
                                  planEffectiveDate = planEffectiveDate,
                                  year = year
                              });
                          });
        }

        public byte[] GetHSATaxYearDocument(long participantPlanID, int year, int statementTypeID, long tpaID)
        {
            return GetHSATaxYearDocumentAsync(participantPlanID, year, statementTypeID, tpaID).Result;
        }

        /// <summary>
        /// Downloads use GetByteArray instead of CallGet, so the result is the raw document bytes
        /// and this class does no JSON deserialization of them.
        /// </summary>
        public async Task<byte[]> GetHSATaxYearDocumentAsync(long participantPlanID, int year, int statementTypeID, long tpaID)
        {
            return await Exec(() =>
                        {
                            return HttpHelper.GetByteArray("GetHSATaxYearDocument", new
                            {
                                participantPlanID = participantPlanID,
                                year = year,
                                statementTypeID = statementTypeID,
                                tpaID = tpaID
                            });
                        });
        }

        public byte[] GetHSAAnnualStatementDocument(long participantPlanID, int year, long tpaID)
        {
            return GetHSAAnnualStatementDocumentAsync(participantPlanID, year, tpaID).Result;
        }

        /// <summary>
        /// Annual statement download: like the tax-year document, but without a statement type.
        /// </summary>
        public async Task<byte[]> GetHSAAnnualStatementDocumentAsync(long participantPlanID, int year, long tpaID)
        {
            return await Exec(() =>
                        {
                            return HttpHelper.GetByteArray("GetHSAAnnualStatementDocument", new
                            {
                                participantPlanID = participantPlanID,
                                year = year,
                                tpaID = tpaID
                            });
                        });
        }

        public byte[] GetHSAStatementDocument(long participantPlanID, int month, int year, long tpaID)
        {
            return GetHSAStatementDocumentAsync(participantPlanID, month, year, tpaID).Result;
        }

        /// <summary>
        /// Monthly statement download; month and year are sent as separate int values.
        /// </summary>
        public async Task<byte[]> GetHSAStatementDocumentAsync(long participantPlanID, int month, int year, long tpaID)
        {
            return await Exec(() =>
                        {
                            return HttpHelper.GetByteArray("GetHSAStatementDocument", new
                            {
                                participantPlanID = participantPlanID,
                                month = month,
                                year = year,
                                tpaID = tpaID
                            });
                        });
        }

        public IList<PBEventDTO> GetPBEventDetails(long participantID, long tpaID, long planID)
        {
            return GetPBEventDetailsAsync(participantID, tpaID, planID).Result;
        }

        /// <summary>
        /// planID is sent together with the participant and TPA IDs.
        /// </summary>
        public async Task<IList<PBEventDTO>> GetPBEventDetailsAsync(long participantID, long tpaID, long planID)
        {
            return await Exec(() =>
                          {
                              return HttpHelper.CallGet<IList<PBEventDTO>>("GetPBEventDetails", new
                              {
                                  participantID = participantID,
                                  tpaID = tpaID,
                                  planID = planID
                              });
                          });
        }

        public byte[] GetPBEventAttachment(string documentIDs)
        {
            return GetPBEventAttachmentAsync(documentIDs).Result;
        }

        /// <summary>
        /// documentIDs is one string passed on unchanged, so any joining of several IDs into it
        /// happens before this call.
        /// </summary>
        public async Task<byte[]> GetPBEventAttachmentAsync(string documentIDs)
        {
            return await Exec(() =>
                          {
                              return HttpHelper.GetByteArray("GetPBEventAttachment", new
                              {
                                  documentIDs = documentIDs
                              });
                          });
        }

        public string GetFsaStoreSsoUrl(Guid tpaGuid, string loginName)
        {
            return GetFsaStoreSsoUrlAsync(tpaGuid, loginName).Result;
        }

        public async Task<string> GetFsaStoreSsoUrlAsync(Guid tpaGuid, string loginName)
        {
            // Same Exec pattern, written as an expression lambda. The result is the URL string
            // returned by the helper.
            return await Exec(() => HttpHelper.CallGet<string>("GetFsaStoreSsoUrl", new { tpaGuid = tpaGuid, loginName = loginName }));
        }
    }
}

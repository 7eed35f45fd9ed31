/*
 * Fetches card details and performs card actions (activation, lost or stolen reporting and PIN
 * saving) through the injected IHttpHelper. It follows the same pairing of an Exec-wrapped async
 * method with a synchronous twin that blocks on Result. Reads go through CallGet with an anonymous
 * parameter object. ActivateCard and SavePIN pass null as the second argument and put every value
 * in the third, while ReportLostStolen sends the address DTO as the second argument and the
 * remaining values as the third. SavePIN is the only method that changes a value before sending
 * it, by URL-encoding the PIN.
 */
using Newtonsoft.Json;
using LantaZa.Business.Models;
using LantaZa.Data.Interfaces;
using System;
using System.Net;
using System.Threading.Tasks;

namespace LantaZa.Data.Implementations
{
    public class CardRepository : BaseRepository, ICardRepository
    {
        private readonly IHttpHelper HttpHelper;

        public CardRepository(IHttpHelper httpHelper)
        {
            HttpHelper = httpHelper;
        }

        public ParticipantCardDetailsDTO GetParticipantCardDetails(long userID, long participantID)
        {
            // Blocks on the async call; any error arrives wrapped in an AggregateException.
            return GetParticipantCardDetailsAsync(userID, participantID).Result;
        }

        public async Task<ParticipantCardDetailsDTO> GetParticipantCardDetailsAsync(long userID, long participantID)
        {
            return await Exec(() =>
                        {
                            return HttpHelper.CallGet<ParticipantCardDetailsDTO>("GetParticipantCardDetails", new
                            {
                                userID = userID,
                                participantID = participantID
                            });
                        });
        }

        public CardDetailsDTO GetDependentCardDetails(long userID)
        {
            return GetDependentCardDetailsAsync(userID).Result;
        }

        public async Task<CardDetailsDTO> GetDependentCardDetailsAsync(long userID)
        {
            return await Exec(() =>
                         {
                             return HttpHelper.CallGet<CardDetailsDTO>("GetDependentCardDetails", new
                             {
                                 userID = userID,
                             });
                         });
        }

        public LostStolenCardPageDetailsDTO GetLostStolenCardPageDetails
            (long userID, long participantID, long organizationID, int cardShippingAddressOptionID)
        {
            return GetLostStolenCardPageDetailsAsync(userID, participantID, organizationID, cardShippingAddressOptionID).Result;
        }

        public async Task<LostStolenCardPageDetailsDTO> GetLostStolenCardPageDetailsAsync
            (long userID, long participantID, long organizationID, int cardShippingAddressOptionID)
        {
            // All four inputs go into one GET call, and the result is a single page-details
            // object, not a list.
            return await Exec(() =>
                         {
                             return HttpHelper.CallGet<LostStolenCardPageDetailsDTO>("GetLostStolenCardPageDetails", new
                             {
                                 userID = userID,
                                 participantID = participantID,
                                 organizationID = organizationID,
                                 cardShippingAddressOptionID = cardShippingAddressOptionID
                             });
                         });
        }

        public bool ActivateCard(long participantDependentCardDetailID)
        {
            return ActivateCardAsync(participantDependentCardDetailID).Result;
        }

        public async Task<bool> ActivateCardAsync(long participantDependentCardDetailID)
        {
            return await Exec(() =>
                        {
                            // The second argument is null: activation sends only the card detail
                            // ID, as a form value.
                            return HttpHelper.PostWithFormValues<bool>("ActivateCard", null, new
                            {
                                participantDependentCardDetailID = participantDependentCardDetailID
                            });
                        });
        }

        public bool ReportLostStolen(
            long participantDependentCardDetailID, string loginName, CardIssuanceAddressDTO cardIssuanceAddress, bool isLostStolenCardReplacementAllowed)
        {
            return ReportLostStolenAsync(participantDependentCardDetailID, loginName, cardIssuanceAddress, isLostStolenCardReplacementAllowed).Result;
        }

        public async Task<bool> ReportLostStolenAsync(
            long participantDependentCardDetailID, string loginName, CardIssuanceAddressDTO cardIssuanceAddress, bool isLostStolenCardReplacementAllowed)
        {
            return await Exec(() =>
                        {
                            // The address DTO is the JSON body. The detail ID, login name and
                            // replacement flag travel in the separate values object.
                            return HttpHelper.PostWithJsonValues<bool>("ReportLostStolen", cardIssuanceAddress, new
                            {
                                participantDependentCardDetailID = participantDependentCardDetailID,
                                loginName = loginName,
                                isLostStolenCardReplacementAllowed = isLostStolenCardReplacementAllowed
                            });
                        });
        }

        /// <summary>
        /// Synchronous wrapper whose async partner is spelled SavePinAsync, not SavePINAsync.
        /// </summary>
        public string SavePIN(long participantDependentCardDetailID, string pin, string loginName, string organizationName)
        {
            return SavePinAsync(participantDependentCardDetailID, pin, loginName, organizationName).Result;
        }

        public async Task<string> SavePinAsync(long participantDependentCardDetailID, string pin, string loginName, string organizationName)
        {
            // The string result is handed back exactly as the helper returns it.
            return await Exec(() => HttpHelper.PostWithFormValues<string>(
                "SavePIN",
                null,
                new
                {
                    participantDependentCardDetailID = participantDependentCardDetailID,
                    pin = WebUtility.UrlEncode(pin),
                    loginName = loginName,
                    organizationName = organizationName
                })
            );
        }
    }
}

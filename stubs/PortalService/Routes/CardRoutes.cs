// Stand-in for the portal web service: CardRepository's calls (the participant's and dependents' debit cards,
// activation, lost/stolen reports with a replacement card, PINs).
namespace LantaZa.PortalService;

public static class CardRoutes
{
    private static readonly string[] Activatable = { "Issued", "Inactive", "Requested", "Lapsed" };

    /// <summary>The newest card of a card holder (a replacement follows the card it replaces).</summary>
    private static Card CardOf(Store s, long userID) => s.Cards.Where(x => x.UserID == userID).MaxBy(x => x.CardDetailID);

    private static CardIssuanceAddressDTO HomeAddress(User user) => user?.Address is UserAddressDTO a
        ? new CardIssuanceAddressDTO { AddressLine1 = a.Address1, AddressLine2 = a.Address2, City = a.City, StateID = a.StateID, ZipCode = a.ZipCode }
        : null;

    public static void Map(WebApplication app, Store s)
    {
        app.MapGet(P + "GetParticipantCardDetails", (HttpContext c) =>
        {
            var user = s.Part(c);
            if (user == null) return null;
            var card = CardOf(s, user.UserID);
            var details = card == null ? new ParticipantCardDetailsDTO { CardHolderName = user.FullName, CardStatus = "Not Enrolled" } : Store.Copy<ParticipantCardDetailsDTO>(card);
            details.IsCardPINEnabled = s.EmployerOf(user).IsCardPINEnabled;
            details.Dependents = s.DependentsOf(user.ParticipantID).Select(d => new DependentDTO { UserID = d.UserID, FullName = d.FullName, Relationship = d.Relationship }).ToList();
            details.States = s.States;
            return details;
        });

        // A dependent's card screen calls a replacement waiting for activation "Issued" (the participant's screen: "Requested").
        app.MapGet(P + "GetDependentCardDetails", (HttpContext c) =>
        {
            var card = CardOf(s, c.L("userID")) is Card held ? Store.Copy<CardDetailsDTO>(held) : null;
            if (card?.CardStatus == "Requested") card.CardStatus = "Issued";
            return card;
        });

        // Option 1 ships to the participant's home address; otherwise to where the card was last sent.
        app.MapGet(P + "GetLostStolenCardPageDetails", (HttpContext c) =>
        {
            var holder = s.UserByID(c.L("userID"));
            var participant = s.Part(c) ?? s.Participant(holder?.ParticipantID ?? 0);
            return new LostStolenCardPageDetailsDTO
            {
                CardReplacementFee = s.EmployerOf(participant).CardReplacementFee,
                CardIssuanceAddress = c.I("cardShippingAddressOptionID") == 1 ? HomeAddress(participant) : CardOf(s, holder?.UserID ?? 0)?.CardIssuanceAddress ?? HomeAddress(participant),
            };
        });

        app.MapPost(P + "ActivateCard", (HttpContext c) =>
        {
            var card = s.Cards.Find(x => x.CardDetailID == c.L("participantDependentCardDetailID"));
            if (card == null || !Activatable.Contains(card.CardStatus)) return false;
            card.CardStatus = "Active";
            if (string.IsNullOrEmpty(card.EffectiveDate)) card.EffectiveDate = Day(DateTime.Today);
            return true;
        });

        // The card is marked lost/stolen; with replacement allowed, a new card is requested to the address posted.
        app.MapPost(P + "ReportLostStolen", (HttpContext c, CardIssuanceAddressDTO address) =>
        {
            var card = s.Cards.Find(x => x.CardDetailID == c.L("participantDependentCardDetailID"));
            if (card == null || card.CardStatus == "Lost/Stolen") return false;
            card.CardStatus = "Lost/Stolen";
            if (c.B("isLostStolenCardReplacementAllowed") == true)
            {
                s.Cards.Add(new Card
                {
                    CardDetailID = s.NewID(), UserID = card.UserID, ParticipantID = card.ParticipantID, CardHolderName = card.CardHolderName,
                    LastFour = Random.Shared.Next(1000, 10000).ToString(), CardStatus = "Requested", EffectiveDate = "", ExpirationDate = Day(DateTime.Today.AddYears(4)),
                    CardShippingAddressOptionID = 2, CardShippingAddressOption = "Address given with the lost/stolen report",
                    CardIssuanceAddress = address?.AddressLine1 == null ? card.CardIssuanceAddress : address, MailedDate = "", ShippingTrackingNumber = "",
                    ShippingMethod = "USPS First-Class Mail",
                });
            }
            return true;
        });

        // Answers the new PIN offset (4 digits) on success, "Restricted" for an easy PIN.
        app.MapPost(P + "SavePIN", (HttpContext c) =>
        {
            var card = s.Cards.Find(x => x.CardDetailID == c.L("participantDependentCardDetailID"));
            var pin = s.Decrypt(c.Twice("pin"));
            if (card == null || card.CardStatus != "Active" || pin?.Length != 4 || !pin.All(char.IsDigit)) return J("Failed");
            if (pin.Distinct().Count() == 1 || "0123456789".Contains(pin) || "9876543210".Contains(pin)) return J("Restricted");
            card.Pin = pin;
            card.PinOffset = new string(pin.Select((d, i) => (char)('0' + (d - '0' + card.LastFour[i] - '0') % 10)).ToArray());
            return J(card.PinOffset);
        });
    }
}

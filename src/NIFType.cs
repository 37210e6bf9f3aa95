/// <summary>
/// Input field kinds, from email and card data to address parts; Null comes first, so
/// default(NIFType) is Null.
/// </summary>
public enum NIFType
{
    Null,
    Email,
    CardNumber,
    CreditDate,
    EnName,
    CVC,
    Cash,
    CashNoMark,
    MMDDYYYY,
    Numbers,
    InviteCode,
    PhoneNumber,
    Password,
    ZipCode,
    ZipCodeUS,
    CountryCode,
    State,
    City
}

/*
 * Wraps an XMLModel.HasResourceQC as a condition without parameters. It copies the model's four
 * resource amounts, Coins, Money, Reputation and Attraction, into read-only properties when it is
 * constructed.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class HasResourceQC : BaseQCWithoutParams<XMLModel.HasResourceQC>
    {
        public HasResourceQC(XMLModel.HasResourceQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id)
        {
            this.Coins = xmlModel.Coins;
            this.Money = xmlModel.Money;
            this.Reputation = xmlModel.Reputation;
            this.Attraction = xmlModel.Attraction;
        }

        public int Coins { get; private set; }

        public int Money { get; private set; }

        public int Reputation { get; private set; }

        public int Attraction { get; private set; }

        /// <summary>
        /// Prints the type name, then each amount on its own tab-indented line; for example, Coins
        /// of 5 gives the line "\tCoins: 5".
        /// </summary>
        public override string ToString() => 
            (base.GetType().Name + ": \n\tCoins: " + this.Coins + "\n\tMoney: " + this.Money + "\n\tReputation: " + this.Reputation + "\n\tAttraction: " + this.Attraction);
    }
}

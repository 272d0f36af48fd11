using Soomla.Store;

/// <summary>
/// The store's goods: the three coin packs SoomlaManager buys on the market.
/// </summary>
public class ExampleAssets : IStoreAssets {

	public VirtualGood[] GetGoods(){
		return new VirtualGood[] {
			new VirtualGood ("monedas100"),
			new VirtualGood ("monedas500"),
			new VirtualGood ("monedas1000")
		};
	}
}

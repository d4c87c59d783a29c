namespace pririvia
{
	internal interface mgklr
	{
		void lhgom(string name, object value);

		object ihjcm(string name);
	}
}

namespace IPFilterTests
{
    public  class IPFilterVerifierTests
    {
        public void Tests()
        {
            
        }
    }
}

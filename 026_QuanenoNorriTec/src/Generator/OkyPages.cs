/*
 * Pages 0 and 1 of OKY and OKY2, implicitly valued 0 to 3.
 */
namespace Quaneno.NorriTec.Generator
{
    public enum OkyPages
    {
        OKYPage0,
        OKYPage1, 
        OKY2Page0,
        OKY2Page1,
    }

}

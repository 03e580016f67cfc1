// Stand-in for the TesseractOCR package, which is not served here: the page layouts SelvaTor
// asks for, numbered as libtesseract numbers them.
namespace TesseractOCR.Enums;

public enum PageSegMode
{
    SingleBlock = 6,
    SparseText = 11
}

using EduUtils.Interface.Technical;

/// <summary>
/// The book's contents panel; opening, closing and the closed event come from InterfaceCanvasElement.
/// </summary>
public class CuprinsCanvas : InterfaceCanvasElement
{
}

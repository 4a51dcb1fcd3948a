/*
 * Creates WGBillboard objects at a Vector3 position, in 2D and 3D variants. They can be built from
 * text, from a sprite, or from a NumberType with an integer; the number overloads are named
 * CeatteBillBoard and CeatteBillBoard3D.
 */
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.Manager
{
    public interface IBillboardManager
    { 
        WGBillboard CreateBillBoard2D(string text, Vector3 position);

        WGBillboard CreateBillBoard2D(Sprite sprite, Vector3 position);

        WGBillboard CeatteBillBoard(NumberType type, int number, Vector3 position);


        WGBillboard CreateBillBoard3D(string text, Vector3 position);

        WGBillboard CreateBillBoard3D(Sprite sprite, Vector3 position);

        WGBillboard CeatteBillBoard3D(NumberType type, int number, Vector3 position);
    }
}

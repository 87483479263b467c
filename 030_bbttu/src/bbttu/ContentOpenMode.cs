/*
 * Modes start at 1, so default(ContentOpenMode), value 0, names none of them.
 */
namespace bbttu;

enum ContentOpenMode
{
    CreateNew = 1,

    Resume = 2,

    Write = 3,

    Read = 4,

    Close = 5
}

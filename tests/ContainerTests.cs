/*
 * Exercises the pfc containers that Module1 implements, each on a raw block laid out as the stub
 * types describe and read back through int pointers: for arrays, base pointer at 0, count at 4 and
 * capacity at 8. The tests trace how capacities grow and shrink, what happens on failed or
 * overflowing allocations, and how bit arrays and string buffers keep their fields.
 */
using System;
using Xunit;

/// <summary>The SDK containers in Module1, on memory from the C runtime's allocator.</summary>
public unsafe class ContainerTests
{
    /// <summary>
    /// An all-zero block stands for an empty container: null base, count 0, capacity 0.
    /// </summary>
    private static int* Zeroed(uint bytes) => (int*)Module1.NewZeroed(bytes);

    [Fact]
    public void ResizeQueueArrayGrowsByDoublingAndShrinksWhileAQuarterExceedsTheCount()
    {
        int* array = Zeroed(12U);
        Module1.ResizeQueueArray((pfc.ag*)array, 5U);
        // Going from empty to 5 items gives capacity 8, the doubled size that first holds 5.
        Assert.Equal((5, 8), (array[1], array[2]));
        Module1.ResizeQueueArray((pfc.ag*)array, 64U);
        Module1.ResizeQueueArray((pfc.ag*)array, 10U);
        // After growing to 64, resizing to 10 halves 64 to 32 because 64/4 = 16 exceeds 10, then
        // stops because 32/4 = 8 does not.
        Assert.Equal((10, 32), (array[1], array[2]));
        Module1.ResizeQueueArray((pfc.ag*)array, 0U);
        // At count 0 the capacity halves 32, 16, 8, 4, 2 and stops at 2, since 2/4 is 0 in integer
        // division and no longer exceeds the count.
        Assert.Equal((0, 2), (array[1], array[2]));
    }

    [Fact]
    public void SetQueueArraySizeConstructsNewItemsAndDestroysSurplusOnes()
    {
        int* array = Zeroed(12U);
        // After agj with 4, array[0] points at room for four 12-byte items; the loop fills all
        // twelve ints with 7 so the test can see which fields later calls rewrite.
        Module1.agj((pfc.bf*)array, 4U);
        int* items = (int*)array[0];
        for (int i = 0; i < 12; i++)
        {
            items[i] = 7;
        }
        Module1.SetQueueArraySize((pfc.bf*)array, 3U);
        // Growing to 3 zeroes only the first int, m_handle, of items 0 to 2; their other two
        // fields and the fourth item keep 7.
        Assert.Equal(new[] { 0, 7, 7, 0, 7, 7, 0, 7, 7, 7 }, new[] { items[0], items[1], items[2], items[3], items[4], items[5], items[6], items[7], items[8], items[9] });
        items[0] = items[3] = items[6] = 5;
        Module1.SetQueueArraySize((pfc.bf*)array, 1U);
        // Shrinking to 1 keeps item 0's handle of 5 and clears the handles of the two dropped
        // items.
        Assert.Equal((1, 5, 0, 0), (array[1], items[0], items[3], items[6]));
    }

    [Fact]
    public void TryExpandAcceptsNullOnlyForZeroNeverShrinksToZeroAndGrowsOnlyInPlace()
    {
        Assert.True(Module1.TryExpandQueueItems(null, 0U));
        Assert.False(Module1.TryExpandBlock(null, 1U));
        byte* block = (byte*)Module1.malloc(1U << 20);
        byte* next = (byte*)Module1.malloc(1U << 20);
        // The rest of the test relies on this layout: the second 1 MiB block starts 16 bytes past
        // the end of the first, so the first cannot grow in place while the second is allocated.
        Assert.True(next == block + (1 << 20) + 16, "the second block follows the first");
        Assert.False(Module1.TryExpandMemory(block, 0U));
        block[0] = 42;
        // 100000 items of 12 bytes need 1,200,000 bytes, more than the 1,048,576 the block has,
        // and the following block is in the way.
        Assert.False(Module1.TryExpandQueueItems((t_playback_queue_item*)block, 100000U));
        Module1.free(next);
        // Once the following block is freed, growing to 2 MiB succeeds in place and the first byte
        // keeps its 42.
        Assert.True(Module1.TryExpandBlock(block, 2U << 20));
        Assert.Equal(42, block[0]);
        // 0x20000000 items of 12 bytes need 0x180000000 bytes, which does not fit in 32 bits, so
        // the call throws instead of wrapping around.
        Assert.Throws<OverflowException>(() => Module1.TryExpandQueueItems((t_playback_queue_item*)block, 0x20000000U));
    }

    [Fact]
    public void BufferSizesReallocateBeforeGrowingTheCountAndAfterShrinkingIt()
    {
        int* bytes = Zeroed(12U);
        int* bits = Zeroed(12U);
        Module1.SetBufferSize((pfc.bu*)bytes, 3U, 4U);
        Module1.SetBitBufferSize((pfc.bl*)bits, 3U, 4U);
        // The buffers are reallocated before the count changes, so a failed growth leaves the
        // count and capacity checked next at 3 and 4.
        Assert.Throws<OutOfMemoryException>(() => Module1.SetBufferSize((pfc.bu*)bytes, 10U, 0x7FFFFFF0U));
        Assert.Throws<OutOfMemoryException>(() => Module1.SetBitBufferSize((pfc.bl*)bits, 10U, 0x7FFFFFF0U));
        Assert.Equal((3, 4, 3, 4), (bytes[1], bytes[2], bits[1], bits[2]));
        Module1.SetBufferSize((pfc.bu*)bytes, 1U, 2U);
        Module1.SetBitBufferSize((pfc.bl*)bits, 1U, 0U);
        // Shrinking sets the count and then the capacity; a bit buffer shrunk to capacity 0 also
        // ends with a null base.
        Assert.Equal((1, 2, 1, 0, 0), (bytes[1], bytes[2], bits[1], bits[2], bits[0]));
    }

    [Fact]
    public void BitArraysSetAndFindBits()
    {
        bit_array_bittable* table = (bit_array_bittable*)Zeroed((uint)sizeof(bit_array_bittable));
        Module1.ConstructBitTable(table, 16U);
        // The bit table keeps its cell pointer at offset 4.
        byte* cells = (byte*)((int*)table)[1];
        Module1.BitTableSet(table, 12U, true);
        Module1.BitTableSet(table, 13U, true);
        Module1.BitTableSet(table, 13U, false);
        Module1.BitTableSet(table, 16U, true);
        // Bit 12 falls in byte 12/8 = 1 at bit 12%8 = 4, giving 0x10; bit 13 was set and then
        // cleared, so it leaves no trace.
        Assert.Equal((0, 0x10), (cells[0], cells[1]));
        Assert.True(Module1.BitArrayGet((bit_array_var*)table, 12U));

        int* value = Zeroed(8U);
        ((byte*)value)[4] = 1;
        // A search over 3 bits from 5 returns 5 on a match at the start and 5 + 3 = 8, the end of
        // the range, when nothing matches.
        Assert.Equal(5U, Module1.BitArrayValueFind((bit_array_val*)value, true, 5U, 3));
        Assert.Equal(8U, Module1.BitArrayValueFind((bit_array_val*)value, false, 5U, 3));
        // The all-true array needs no state, so a null instance gives the same results as the
        // value array set to true.
        Assert.Equal(5U, Module1.BitArrayTrueFind(null, true, 5U, 3));
        Assert.Equal(8U, Module1.BitArrayTrueFind(null, false, 5U, 3));
    }

    [Fact]
    public void PrepareStringBufferAddsSlackKeepsCloseSizesAndCutsFarOnes()
    {
        int* text = Zeroed(20U);
        // Asking for 40 stores 56 (40 plus 16) at offset 8 and 64 at offset 12.
        Module1.PrepareStringBuffer((pfc.er*)text, 40U);
        Assert.Equal((56, 64), (text[2], text[3]));
        Module1.PrepareStringBuffer((pfc.er*)text, 84U);
        Assert.Equal((100, 128), (text[2], text[3]));
        // 70 plus 16 = 86 still fits in 100, so the size is kept.
        Module1.PrepareStringBuffer((pfc.er*)text, 70U);
        Assert.Equal(100, text[2]);
        // 50 is far enough below 100 that the size drops to exactly 50, while the field at offset
        // 12 stays at 128.
        Module1.PrepareStringBuffer((pfc.er*)text, 50U);
        Assert.Equal((50, 128), (text[2], text[3]));
    }

    [Fact]
    public void RaisingACapacityFailsOnOverflow()
    {
        // Doubling 0x40000000 just fits in 32 bits; doubling 0x80000000 would wrap, so aks throws.
        Assert.Equal(0x80000000U, Module1.aks(0x40000000U, 1U));
        Assert.Throws<OverflowException>(() => Module1.aks(0x80000000U, 1U));
        Assert.Throws<OverflowException>(() => Module1.ResizeQueueArray((pfc.ag*)Zeroed(12U), 0x80000001U));
    }
}

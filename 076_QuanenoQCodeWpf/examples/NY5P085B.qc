[Option]
ICBody = NY5P085B
Client = Quaneno
